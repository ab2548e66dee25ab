/*
 * A child window that gathers an e-mail name and description and hands them to whoever subscribes
 * to EmailNameCheck; it does not store anything itself. The Add button and the Enter key share one
 * path: values containing a single quote are rejected with an error that refocuses the bad box,
 * and otherwise the two dependency property values are raised in the event. Close sets
 * DialogResult to false, while a successful add leaves the window open.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SETUP_UI.Common;
using CommonClassLibrary;
using LangLib_SL;

namespace SETUP_UI.EventSetup.EMail
{
    public partial class AddEmail : ChildWindow
    {
        /// <summary>
        /// Defaults to an empty string. Its static change callback forwards to the overridable
        /// instance hook below.
        /// </summary>
        public static readonly DependencyProperty AddEmailNameProperty =
            DependencyProperty.Register("AddEmailName", typeof(string), typeof(AddEmail), new PropertyMetadata("", OnAddEmailNameChanged));

        public static readonly DependencyProperty AddEmailDescriptionProperty =
            DependencyProperty.Register("AddEmailDescription", typeof(string), typeof(AddEmail), new PropertyMetadata("", OnAddEmailDescriptionChanged));

        /// <summary>
        /// With no subscriber, Add does nothing.
        /// </summary>
        public event EmailNameCheckEventHandler EmailNameCheck;
        private EmailSystem emailSystem = EmailSystem.Instance();

        public AddEmail()
        {
            InitializeComponent();
            SetLanguage();
            this.btn_ADD.Click += new RoutedEventHandler(btn_ADD_Click);
            this.btn_Close.Click += new RoutedEventHandler(btn_Close_Click);
            this.KeyDown += new KeyEventHandler(HookKeyDown);
        }

        public string AddEmailName
        {
            get { return (string)GetValue(AddEmailNameProperty); }
            set { SetValue(AddEmailNameProperty, value); }
        }

        public string AddEmailDescription
        {
            get { return (string)GetValue(AddEmailDescriptionProperty); }
            set { SetValue(AddEmailDescriptionProperty, value); }
        }

        void HookKeyDown(object sender, KeyEventArgs e)
        {
            // Enter usually does not move focus, so the focused box's binding is pushed to its
            // source first. That way the values raised by the add reflect what was just typed.
            if (e.Key == Key.Enter)
            {
                if (e.OriginalSource is TextBox)
                {
                    var textBox = e.OriginalSource as TextBox;
                    var be = textBox.GetBindingExpression(TextBox.TextProperty);
                    if (be != null)
                    {
                        be.UpdateSource();
                    }
                }
                else if (e.OriginalSource is PasswordBox)
                {
                    var textBox = e.OriginalSource as PasswordBox;
                    var be = textBox.GetBindingExpression(PasswordBox.PasswordProperty);
                    if (be != null)
                    {
                        be.UpdateSource();
                    }
                }
                // The single-quote checks in btn_ADD_Click are applied on this path as well.
                btn_ADD_Click(sender, e);
            }
        }

        protected override void OnClosed(System.EventArgs e)
        {
            base.OnClosed(e);
        }

        private void SetLanguage()
        {
            this.childWindow.Title = MultilingualOperation.GetTransText("Add E-mail");
            this.tb_Name.Text = MultilingualOperation.GetTransText("Name");
            this.tb_Description.Text = MultilingualOperation.GetTransText("Description");
            this.btn_ADD.Content = MultilingualOperation.GetTransText("Add");
            this.btn_Close.Content = MultilingualOperation.GetTransText("Close");
        }

        /// <summary>
        /// Empty hook that subclasses may override to react when the name changes.
        /// </summary>
        protected virtual void OnAddEmailNameChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        protected virtual void OnAddEmailDescriptionChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Casts the sender back to AddEmail so the per-instance virtual hook runs.
        /// </summary>
        private static void OnAddEmailNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as AddEmail).OnAddEmailNameChanged(e);
        }

        private static void OnAddEmailDescriptionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as AddEmail).OnAddEmailDescriptionChanged(e);
        }

        private void btn_ADD_Click(object sender, RoutedEventArgs e)
        {
            // Only the on-screen text is checked here, while DoAddEmail sends the dependency
            // property values.
            if (txt_EmailName.Text.Contains("'"))
            {
                // The callback puts focus back on the name box and selects its text so it can be
                // retyped.
                CommonWindow.WindowManager.ShowErrWindow((sender2, e2) =>
                {
                    this.txt_EmailName.Focus();
                    this.txt_EmailName.SelectAll();
                }, MultilingualOperation.GetTransText("Can not use the single quotation mark(').")
                    );
                return;
            }
            if (txt_EmailDescription.Text.Contains("'"))
            {
                CommonWindow.WindowManager.ShowErrWindow((sender2, e2) =>
                {
                    this.txt_EmailDescription.Focus();
                    this.txt_EmailDescription.SelectAll();
                }, MultilingualOperation.GetTransText("Can not use the single quotation mark(').")
                    );
                return;
            }
            DoAddEmail();
        }

        private void DoAddEmail()
        {
            // The event arguments carry AddEmailName and AddEmailDescription, not the TextBox
            // texts. DialogResult is not set here.
            if (EmailNameCheck != null)
            {
                EmailNameCheckEventArg arg = new EmailNameCheckEventArg();
                arg.EventEmailName = AddEmailName;
                arg.EventEmailDescription = AddEmailDescription;
                EmailNameCheck(this, arg);
            }
        }

        private void btn_Close_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the child window with a false result.
            this.DialogResult = false;
        }
    }
}
