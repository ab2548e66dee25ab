/*
 * A ChildWindow dialog collects one IPv4 address as four octet strings held in the dependency
 * properties IpValue1 to IpValue4, and hands it to subscribers as dotted text. Each octet text
 * box's KeyUp handler parses the typed text, clamps it to 0–255 and writes the result to its
 * property, and the property's change callback clamps once more. The Add button, or Enter, rejects
 * a null octet or one outside 0–255 with an error window. It then raises AddIpValues with the
 * GetIpValue string and closes with DialogResult true, while Close sets false without raising it.
 * A window-level KeyDown filter leaves only digits and Tab unhandled.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using LangLib_SL;
using SETUP_UI.Common;
using CommonClassLibrary.CommonWindow;

namespace SETUP_UI.SystemSetup.Setting
{
    public partial class AddIPFilter : ChildWindow
    {
        /// <summary>
        /// Raised only after the four octets pass the null and 0–255 checks, with IPArray holding
        /// the dotted string from GetIpValue; with no subscriber attached, Add and Enter skip those
        /// checks and just close the dialog.
        /// </summary>
        public event AddIpValuesEventHandler AddIpValues;
        public AddIPFilter()
        {
            // InitializeComponent must run first, because it creates the named buttons and text
            // boxes that the handler wiring and SetLanguage below dereference.
            InitializeComponent();
            btn_Add.Click += new RoutedEventHandler(btn_Add_Click);
            btn_Close.Click += new RoutedEventHandler(btn_Close_Click);
            this.KeyDown += new KeyEventHandler(AddIPFilter_KeyDown);

            // Each octet box is re-read on KeyUp, so its property follows the box's text one
            // keystroke at a time.
            InputIP1.KeyUp += new KeyEventHandler(InputIP1_TextInputUpdate);
            InputIP2.KeyUp += new KeyEventHandler(InputIP2_TextInputUpdate);
            InputIP3.KeyUp += new KeyEventHandler(InputIP3_TextInputUpdate);
            InputIP4.KeyUp += new KeyEventHandler(InputIP4_TextInputUpdate);

            this.SetLanguage();
        }

        #region Dependency Property

        /// <summary>
        /// The octets are strings, not numbers: GetIpValue joins them verbatim and the Add checks
        /// parse them with Convert.ToInt32.
        /// </summary>
        public string IpValue1
        {
            get { return (string)GetValue(IpValue1Property); }
            set { SetValue(IpValue1Property, value); }
        }

        public string IpValue2
        {
            get { return (string)GetValue(IpValue2Property); }
            set { SetValue(IpValue2Property, value); }
        }

        public string IpValue3
        {
            get { return (string)GetValue(IpValue3Property); }
            set { SetValue(IpValue3Property, value); }
        }

        public string IpValue4
        {
            get { return (string)GetValue(IpValue4Property); }
            set { SetValue(IpValue4Property, value); }
        }

        /// <summary>
        /// PropertyMetadata receives only a change callback, so each octet starts as null, which
        /// Add and Enter report as an empty field.
        /// </summary>
        public static readonly DependencyProperty IpValue1Property =
            DependencyProperty.Register("IpValue1", typeof(string), typeof(AddIPFilter), new PropertyMetadata(OnIpValue1Changed));

        public static readonly DependencyProperty IpValue2Property =
            DependencyProperty.Register("IpValue2", typeof(string), typeof(AddIPFilter), new PropertyMetadata(OnIpValue2Changed));

        public static readonly DependencyProperty IpValue3Property =
            DependencyProperty.Register("IpValue3", typeof(string), typeof(AddIPFilter), new PropertyMetadata(OnIpValue3Changed));

        public static readonly DependencyProperty IpValue4Property =
            DependencyProperty.Register("IpValue4", typeof(string), typeof(AddIPFilter), new PropertyMetadata(OnIpValue4Changed));


        protected virtual void OnIpValue1Changed(DependencyPropertyChangedEventArgs e)
        {
            double IpValue1 = System.Convert.ToDouble(e.NewValue);
            if (IpValue1 >= 255)
                this.IpValue1 = "255";
            if (IpValue1 < 0)
                this.IpValue1 = "0";
        }

        /// <summary>
        /// Same clamp as the first octet, applied to the second.
        /// </summary>
        protected virtual void OnIpValue2Changed(DependencyPropertyChangedEventArgs e)
        {
            double IpValue2 = System.Convert.ToDouble(e.NewValue);
            if (IpValue2 >= 255)
                this.IpValue2 = "255";
            if (IpValue2 < 0)
                this.IpValue2 = "0";
        }

        /// <summary>
        /// Same clamp, third octet.
        /// </summary>
        protected virtual void OnIpValue3Changed(DependencyPropertyChangedEventArgs e)
        {
            double IpValue3 = System.Convert.ToDouble(e.NewValue);
            if (IpValue3 >= 255)
                this.IpValue3 = "255";
            if (IpValue3 < 0)
                this.IpValue3 = "0";
        }

        /// <summary>
        /// Same clamp, fourth octet.
        /// </summary>
        protected virtual void OnIpValue4Changed(DependencyPropertyChangedEventArgs e)
        {
            double IpValue4 = System.Convert.ToDouble(e.NewValue);
            if (IpValue4 >= 255)
                this.IpValue4 = "255";
            if (IpValue4 < 0)
                this.IpValue4 = "0";
        }

        /// <summary>
        /// Static callback that PropertyMetadata requires; it casts the owner back to AddIPFilter
        /// and forwards to the overridable instance method, so a subclass can change the clamp by
        /// overriding it.
        /// </summary>
        private static void OnIpValue1Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AddIPFilter target = (AddIPFilter)d;
            target.OnIpValue1Changed(e);
        }

        private static void OnIpValue2Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AddIPFilter target = (AddIPFilter)d;
            target.OnIpValue2Changed(e);
        }

        private static void OnIpValue3Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AddIPFilter target = (AddIPFilter)d;
            target.OnIpValue3Changed(e);
        }

        private static void OnIpValue4Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AddIPFilter target = (AddIPFilter)d;
            target.OnIpValue4Changed(e);
        }
        #endregion

        /// <summary>
        /// Each text is looked up by its English wording through
        /// MultilingualOperation.GetTransText; the constructor calls this once, after the controls
        /// exist.
        /// </summary>
        public void SetLanguage()
        {
            this.Title = LangLib_SL.MultilingualOperation.GetTransText("Add IP Filtering");
            this.tb_IPAddress.Text = LangLib_SL.MultilingualOperation.GetTransText("IP Address");
            this.btn_Add.Content = LangLib_SL.MultilingualOperation.GetTransText("Add");
            this.btn_Close.Content = LangLib_SL.MultilingualOperation.GetTransText("Close");
        }

        public string GetIpValue()
        {
            string IpValue1 = null;
            string IpValue2 = null;
            string IpValue3 = null;
            string IpValue4 = null;

            IpValue1 = (this.IpValue1 == null) ? "0" : this.IpValue1;
            IpValue2 = (this.IpValue2 == null) ? "0" : this.IpValue2;
            IpValue3 = (this.IpValue3 == null) ? "0" : this.IpValue3;
            IpValue4 = (this.IpValue4 == null) ? "0" : this.IpValue4;
            return IpValue1 + "." + IpValue2 + "." + IpValue3 + "." + IpValue4;
        }

        /// <summary>
        /// Parses the first box and writes the clamped number to IpValue1: "300" gives "255", and
        /// "010" gives "10" through double.ToString. An empty box returns at once, so clearing the
        /// box leaves IpValue1 at its last value rather than null.
        /// </summary>
        private void InputIP1_TextInputUpdate(object sender, KeyEventArgs e)
        {
            if (((TextBox)sender).Text == "")
                return;
            double i = System.Convert.ToDouble(((TextBox)sender).Text);
            if (i >= 255)
            {
                this.IpValue1 = "255";
                return;
            }
            if (i < 0)
            {
                this.IpValue1 = "0";
                return;
            }
            this.IpValue1 = i.ToString();
        }

        /// <summary>
        /// Same parsing and clamp for the second box and IpValue2.
        /// </summary>
        private void InputIP2_TextInputUpdate(object sender, KeyEventArgs e)
        {
            if (((TextBox)sender).Text == "")
                return;
            double i = System.Convert.ToDouble(((TextBox)sender).Text);
            if (i >= 255)
            {
                this.IpValue2 = "255";
                return;
            }
            if (i < 0)
            {
                this.IpValue2 = "0";
                return;
            }
            this.IpValue2 = i.ToString();
        }

        /// <summary>
        /// Same parsing and clamp for the third box and IpValue3.
        /// </summary>
        private void InputIP3_TextInputUpdate(object sender, KeyEventArgs e)
        {
            if (((TextBox)sender).Text == "")
                return;
            double i = System.Convert.ToDouble(((TextBox)sender).Text);
            if (i >= 255)
            {
                this.IpValue3 = "255";
                return;
            }
            if (i < 0)
            {
                this.IpValue3 = "0";
                return;
            }
            this.IpValue3 = i.ToString();
        }

        /// <summary>
        /// Same parsing and clamp for the fourth box and IpValue4.
        /// </summary>
        private void InputIP4_TextInputUpdate(object sender, KeyEventArgs e)
        {
            if (((TextBox)sender).Text == "")
                return;
            double i = System.Convert.ToDouble(((TextBox)sender).Text);
            if (i >= 255)
            {
                this.IpValue4 = "255";
                return;
            }
            if (i < 0)
            {
                this.IpValue4 = "0";
                return;
            }
            this.IpValue4 = i.ToString();
        }

        /// <summary>
        /// Validates and publishes the address, then closes the window; DialogResult is set true
        /// even when AddIpValues has no subscriber, in which case no checks run.
        /// </summary>
        private void btn_Add_Click(object sender, RoutedEventArgs e)
        {
            if (AddIpValues != null)
            {
                // The null test must come first, because Convert.ToInt32 reads a null string as 0,
                // so an empty octet would otherwise pass the range check.
                if (IpValue1 == null || IpValue2 == null || IpValue3 == null || IpValue4 == null)
                {
                    WindowManager.ShowErrWindow(LangLib_SL.MultilingualOperation.GetTransText("An empty field exists."));
                    return;
                }
                else
                {
                    // Bounds are inclusive: 0 and 255 both pass, while 256 or -1 fails.
                    if (System.Convert.ToInt32(IpValue1) < 0 || System.Convert.ToInt32(IpValue1) > 255 ||
                        System.Convert.ToInt32(IpValue2) < 0 || System.Convert.ToInt32(IpValue2) > 255 ||
                        System.Convert.ToInt32(IpValue3) < 0 || System.Convert.ToInt32(IpValue3) > 255 ||
                        System.Convert.ToInt32(IpValue4) < 0 || System.Convert.ToInt32(IpValue4) > 255)
                    {

                        WindowManager.ShowErrWindow(LangLib_SL.MultilingualOperation.GetTransText("The setting value you entered is invalid."));
                        return;
                    }
                }
                // Reached only when every octet is non-null and in range; the subscriber gets the
                // same string GetIpValue returns.
                AddIpValuesEventArg e1 = new AddIpValuesEventArg();
                e1.IPArray = this.GetIpValue();
                this.AddIpValues(this, e1);
            }
            // Setting DialogResult closes the ChildWindow and reports true to whoever opened it.
            this.DialogResult = true;
        }

        private void btn_Close_Click(object sender, RoutedEventArgs e)
        {
            // Closes with false without raising AddIpValues.
            this.DialogResult = false;
        }

        /// <summary>
        /// Digit keys on either row (the top row without Shift) and Tab are left unhandled. Enter
        /// repeats the Add button's checks, and every other key is marked handled.
        /// </summary>
        private void AddIPFilter_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.NumPad0:
                case Key.NumPad1:
                case Key.NumPad2:
                case Key.NumPad3:
                case Key.NumPad4:
                case Key.NumPad5:
                case Key.NumPad6:
                case Key.NumPad7:
                case Key.NumPad8:
                case Key.NumPad9:
                case Key.D0:
                case Key.D1:
                case Key.D2:
                case Key.D3:
                case Key.D4:
                case Key.D5:
                case Key.D6:
                case Key.D7:
                case Key.D8:
                case Key.D9:
                case Key.Tab:
                    // Left unhandled so the focused element still receives these keys; a digit-row
                    // key with Shift types a symbol, so it is handled.
                    e.Handled = e.Key >= Key.D0 && e.Key <= Key.D9 && Keyboard.Modifiers.HasFlag(ModifierKeys.Shift);
                    break;

                // Enter runs the same checks as btn_Add_Click, so keep the two in step when
                // changing either. A failed check returns before e.Handled and DialogResult are
                // set, so the window stays open.
                case Key.Enter:
                    if (AddIpValues != null)
                    {
                        if (IpValue1 == null || IpValue2 == null || IpValue3 == null || IpValue4 == null)
                        {
                            WindowManager.ShowErrWindow(LangLib_SL.MultilingualOperation.GetTransText("An empty field exists."));
                            return;
                        }
                        else
                        {
                            if (System.Convert.ToInt32(IpValue1) < 0 || System.Convert.ToInt32(IpValue1) > 255 ||
                                System.Convert.ToInt32(IpValue2) < 0 || System.Convert.ToInt32(IpValue2) > 255 ||
                                System.Convert.ToInt32(IpValue3) < 0 || System.Convert.ToInt32(IpValue3) > 255 ||
                                System.Convert.ToInt32(IpValue4) < 0 || System.Convert.ToInt32(IpValue4) > 255)
                            {

                                WindowManager.ShowErrWindow(LangLib_SL.MultilingualOperation.GetTransText("The setting value you entered is invalid."));
                                return;
                            }
                        }
                        AddIpValuesEventArg e1 = new AddIpValuesEventArg();
                        e1.IPArray = this.GetIpValue();
                        this.AddIpValues(this, e1);
                    }
                    e.Handled = true;
                    this.DialogResult = true;
                    break;

                // Every other key is marked handled, including Backspace, Delete, the arrow keys,
                // the decimal point and the minus sign, none of which is in the list above.
                default:
                    e.Handled = true;
                    break;
            }
        }
    }
}
