/*
 * Lets the user choose how recording files are handled when the system clock is moved to an
 * earlier time, offering two translated radio-button choices. The labels are set once during
 * construction. SelectOverwriteOption turns the choice into code 1 or 2 by reading IsOption1. The
 * two options are separate dependency properties, and the first is selected by default.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using SETUP_UI;
using SETUP_UI.Common;
using SETUP_UI.EventSetup;
using ScheduleClassLibrary;
using CommonClassLibrary;
using SETUP_UI.Common.C2S;
using DataMan_SL;
using System.Windows.Controls.Primitives;
using LangLib_SL;

namespace SETUP_UI.SystemSetup.Setting
{
    public partial class OverwriteOption : UserControl
    {
        private SettingSystem systemSetting = SettingSystem.Instance();

        #region Constructors 1

        public OverwriteOption()
        {
            // The components must exist before SetLanguage assigns the warning texts and the radio
            // button contents.
            InitializeComponent();
            SetLanguage();
        }

        #endregion

        #region Methods 5

        /// <summary>
        /// The English sentences themselves are the lookup keys passed to GetTransText, so any edit
        /// to their wording changes the key.
        /// </summary>
        public void SetLanguage()
        {
            this.tbWarn1.Text = MultilingualOperation.GetTransText("Note: This is a recording file management option if the current system time is changed to any earlier.");
            this.tbWarn2.Text = MultilingualOperation.GetTransText("Choose one of the following items:");
            this.rb_Option1.Content = MultilingualOperation.GetTransText("Deletes data between the changed system time and the previous system time.");
            this.rb_Option2.Content = MultilingualOperation.GetTransText("Do not delete data between the changed system time and the previous system time.");
        }

        /// <summary>
        /// Only IsOption1 decides the result: true gives 1 and false gives 2. IsOption2 is never
        /// read, so with both flags false the method still returns 2. With the defaults (true,
        /// false) it returns 1.
        /// </summary>
        public int SelectOverwriteOption()
        {
            int re = 0;
            if (IsOption1)
            {             
                re = 1;            
            }
            else
            {            
                re = 2;           
            }
            return re;
        }

        protected virtual void OnIsOption1Changed(DependencyPropertyChangedEventArgs e)
        {
        }

        protected virtual void OnIsOption2Changed(DependencyPropertyChangedEventArgs e)
        {
           
        }

        /// <summary>
        /// Forwards the framework's static callback to the instance's overridable handler, where a
        /// subclass can react to the change.
        /// </summary>
        private static void OnIsOption1Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as OverwriteOption).OnIsOption1Changed(e);
        }

        private static void OnIsOption2Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as OverwriteOption).OnIsOption2Changed(e);
        }

        #endregion
        #region Properties 2

        public bool IsOption1
        {
            get
            {
                return (bool)GetValue(IsOption1Property);
            }
            set
            {
                SetValue(IsOption1Property, value);
            }
        }
        public bool IsOption2
        {
            get
            {
                return (bool)GetValue(IsOption2Property);
            }
            set
            {
                SetValue(IsOption2Property, value);
            }
        }
        #endregion

        /// <summary>
        /// The defaults of true and false make the first option the initial choice, so
        /// SelectOverwriteOption returns 1 before any user input.
        /// </summary>
        public static readonly DependencyProperty IsOption1Property =
            DependencyProperty.Register("IsOption1", typeof(bool), typeof(OverwriteOption), new PropertyMetadata(true, OnIsOption1Changed));
        public static readonly DependencyProperty IsOption2Property =
            DependencyProperty.Register("IsOption2", typeof(bool), typeof(OverwriteOption), new PropertyMetadata(false, OnIsOption2Changed));
    }
}
