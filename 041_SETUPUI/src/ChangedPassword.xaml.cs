/*
 * A child dialog that changes a user's password. OK checks the typed current password against the
 * one UserSystem returns for UserUid. It then rejects a new password equal to the stored one and
 * checks that the new and confirm values match. If all checks pass, it raises ChangedUserPassword
 * with the uid and new password and closes with DialogResult true. Any failed check shows a
 * message window and leaves the dialog open. While typing, single quotes are stripped from the
 * password boxes, and keys pressed with Control held show an error.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SETUP_UI.Common;
using SETUP_UI.SystemSetup.User;
using CommonClassLibrary;
using CommonClassLibrary.CommonWindow;
using LangLib_SL;

namespace SETUP_UI
{
    public partial class ChangedPassword : ChildWindow
    {
        /// <summary>
        /// Raised only after every check in btn_OK_Click passes; the dialog itself stores nothing,
        /// so subscribers must apply the change.
        /// </summary>
        public event ChangedUserPasswordEventHandler ChangedUserPassword;

        /// <summary>
        /// Shared UserSystem instance; both the current-password check and the same-as-old check in
        /// btn_OK_Click look up the stored password through it.
        /// </summary>
        private UserSystem us = UserSystem.Instance();
        public string currentpassword = "";

        public ChangedPassword()
        {
            InitializeComponent();
            btn_OK.Click += new RoutedEventHandler(btn_OK_Click);
            btn_Close.Click += new RoutedEventHandler(btn_Close_Click);

            pbo.KeyDown += new KeyEventHandler(pb_KeyDown);
            pbn.KeyDown += new KeyEventHandler(pb_KeyDown);
            pbc.KeyDown += new KeyEventHandler(pb_KeyDown);

            pbo.PasswordChanged += new RoutedEventHandler(pb_PasswordChanged);
            pbn.PasswordChanged += new RoutedEventHandler(pb_PasswordChanged);
            pbc.PasswordChanged += new RoutedEventHandler(pb_PasswordChanged);

            SetLanguage();
        }

        /// <summary>
        /// Removes every single quote, so "ab'c" becomes "abc". Setting Password raises
        /// PasswordChanged again, but no quote is left then, so the handler does not loop.
        /// </summary>
        private void pb_PasswordChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox pb = sender as PasswordBox;
            if(pb.Password.Contains("'") == true)
            {
                pb.Password = pb.Password.Replace("'", "");
                pb.Focus();
                // The callback gives focus back to the same box once the error window is
                // dismissed.
                WindowManager.ShowErrWindow((sender2, e2) => { pb.Focus(); }, "Can not use the single quotation mark(').".GetTransText());
            }
        }

        /// <summary>
        /// Each key press first clears txtTrash and moves focus there. With Control held, focus
        /// stays away until the error window's callback returns it; otherwise it returns to the
        /// password box at once.
        /// </summary>
        private void pb_KeyDown(object sender, KeyEventArgs e)
        {
            PasswordBox pb = sender as PasswordBox;
            this.txtTrash.Text = "";
            this.txtTrash.Focus();
            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control) == true)
            {
                WindowManager.ShowErrWindow((sender2, e2) => { pb.Focus(); }, "An invalid character or key\u00A0was entered.".GetTransText());
            }
            else
            {
                pb.Focus();
            }
        }

        /// <summary>
        /// Translates every visible caption with GetTransText; the constructor calls it once, after
        /// the handlers are attached.
        /// </summary>
        public void SetLanguage()
        {
            this.Title = "Change Password".GetTransText();
            this.tb_CP.Text = "Current password".GetTransText();
            this.tb_NP.Text = "New password".GetTransText();
            this.tb_CNP.Text = "Confirm new password".GetTransText();

            this.btn_Close.Content = "Close".GetTransText();
            this.btn_OK.Content = "OK".GetTransText();
        }

        public uint UserUid
        {
            get { return (uint)GetValue(UserUidProperty); }
            set { SetValue(UserUidProperty, value); }
        }

        public string UserCurrentPassword
        {
            get { return (string)GetValue(UserCurrentPasswordProperty); }
            set { SetValue(UserCurrentPasswordProperty, value); }
        }

        public string UserNewPassword
        {
            get { return (string)GetValue(UserNewPasswordProperty); }
            set { SetValue(UserNewPasswordProperty, value); }
        }

        public string UserConfirmPassword
        {
            get { return (string)GetValue(UserConfirmPasswordProperty); }
            set { SetValue(UserConfirmPasswordProperty, value); }
        }
        
        /// <summary>
        /// Defaults are 0 and ""; each static change callback casts the sender and forwards to an
        /// empty protected virtual hook that a subclass can override.
        /// </summary>
        public static readonly DependencyProperty UserUidProperty = DependencyProperty.Register("UserUid", typeof(uint), typeof(ChangedPassword), new PropertyMetadata((uint)0, OnUserUidChanged));
        public static readonly DependencyProperty UserCurrentPasswordProperty = DependencyProperty.Register("UserCurrentPassword", typeof(string), typeof(ChangedPassword), new PropertyMetadata("", OnUserCurrentPasswordChanged));
        public static readonly DependencyProperty UserNewPasswordProperty = DependencyProperty.Register("UserNewPassword", typeof(string), typeof(ChangedPassword), new PropertyMetadata("", OnUserNewPasswordChanged));
        public static readonly DependencyProperty UserConfirmPasswordProperty = DependencyProperty.Register("UserConfirmPassword", typeof(string), typeof(ChangedPassword), new PropertyMetadata("", OnUserConfirmPasswordChanged));

        protected virtual void OnUserUidChanged(DependencyPropertyChangedEventArgs e)
        {

        }

        protected virtual void OnUserCurrentPasswordChanged(DependencyPropertyChangedEventArgs e)
        {

        }

        protected virtual void OnUserNewPasswordChanged(DependencyPropertyChangedEventArgs e)
        {

        }

        protected virtual void OnUserConfirmPasswordChanged(DependencyPropertyChangedEventArgs e)
        {

        }
        
        #region ConfirmPassword
        /// <summary>
        /// Plain ordinal string comparison: case matters, and two null or two identical values
        /// count as matching.
        /// </summary>
        private bool ConfirmPassword()
        {
            bool result = false;

            if (UserNewPassword == UserConfirmPassword)
            {
                result = true;
            }
            else
            {
                result = false;
            }

            return result;
        }
        #endregion

        #region CurrentPasswordCheck
        /// <summary>
        /// UserSystem.CurrentPasswordCheck returns the stored password for the uid rather than a
        /// result; this method compares it with the typed value.
        /// </summary>
        private bool CurrentPasswordCheck()
        {
            bool result = false;
            
            string password = us.CurrentPasswordCheck(UserUid);
            if (UserCurrentPassword == password)
            {
                result = true;
            }
            
            return result;
        }

        #endregion

        private static void OnUserUidChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ChangedPassword)d).OnUserUidChanged(e);
        }

        private static void OnUserCurrentPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ChangedPassword)d).OnUserCurrentPasswordChanged(e);
        }

        private static void OnUserNewPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ChangedPassword)d).OnUserNewPasswordChanged(e);
        }

        private static void OnUserConfirmPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ChangedPassword)d).OnUserConfirmPasswordChanged(e);
        }

        private void btn_OK_Click(object sender, RoutedEventArgs e)
        {
            // Checks run in a fixed order: current password, then new differs from stored, then
            // new matches confirm. The first failure shows its message and returns before
            // DialogResult is set.
            bool currentPassword = CurrentPasswordCheck();

            if (currentPassword == true)
            {
                // The stored password is fetched a second time, so a new password identical to the
                // current one is refused.
                string password = us.CurrentPasswordCheck(UserUid);
                if (UserNewPassword == password)
                {
                    new CommonWindow() { WindowTitle = "BribeNex ware", WindowContents = "Same as the current password.".GetTransText(), WindowButtonType = ButtonType.OK, WindowType = WindowType.Message }.Show();
                    return;
                }
                bool a = ConfirmPassword();
                if (a == true)
                {
                    // With no subscriber, no event is raised, but execution still reaches
                    // DialogResult = true below.
                    if (ChangedUserPassword != null)
                    {
                        ChangedUserPasswordEventArg args = new ChangedUserPasswordEventArg();
                        args.ChangedPassword = UserNewPassword;
                        args.UserUid = UserUid;
                        this.ChangedUserPassword(this, args);
                    }
                }
                else
                {
                    new CommonWindow() { WindowTitle = "BribeNex ware", WindowContents = "The Confirm Password does not match the new password.".GetTransText(), WindowButtonType = ButtonType.OK, WindowType = WindowType.Message }.Show();
                    return;
                }
            }
            else
            {
                new CommonWindow() { WindowTitle = "BribeNex ware", WindowContents = "The current password is incorrect.".GetTransText(), WindowButtonType = ButtonType.OK, WindowType = WindowType.Message }.Show();
                return;
            }

            // Reached only when all three checks pass; setting DialogResult closes the child
            // window.
            this.DialogResult = true;
        }

        private void btn_Close_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
