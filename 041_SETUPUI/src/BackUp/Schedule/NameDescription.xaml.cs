/*
 * Edits a schedule's name and description through two text boxes with translated labels, and tells
 * a caller whether the user altered them. A caller loads the saved pair with ScheduleInfo, later
 * calls IsChanged with that same pair, and uses SetControlEnable to switch both fields together.
 * Reads come from the text boxes, while writes go into the registered dependency properties.
 * Turning either enable flag off empties that field's value, so a disabled field does not keep an
 * old name or description.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using SETUP_UI.Common;
using LangLib_SL;

namespace SETUP_UI.BackUp.Schedule
{
    public partial class NameDescription : UserControl
    {
        #region Constructors 1

        public NameDescription()
        {
            // The components must exist before SetLanguage writes into the label text blocks.
            InitializeComponent();
            SetLanguage();
        }

        #endregion

        #region Methods 11

        /// <summary>
        /// Empties the text boxes directly, without going through the ScheduleName and
        /// ScheduleDescription setters.
        /// </summary>
        public void InitControls()
        {
            tbox_Name.Text = "";
            tbox_Description.Text = "";
        }

        /// <summary>
        /// Returns false only when both arguments equal what the text boxes currently show, using
        /// ordinal string equality. For example, loading ("Daily", "") and later asking with
        /// ("Daily", "") gives false, while any edit to either box gives true.
        /// </summary>
        public bool IsChanged(string name, string description)
        {
            if ((this.ScheduleName == name) && (this.ScheduleDescription == description))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public void ScheduleInfo(string name, string description)
        {
            this.ScheduleName = name;
            this.ScheduleDescription = description;
        }

        /// <summary>
        /// Both flags take the same value. Switching from true to false clears both fields through
        /// their change handlers, while setting the value they already hold triggers nothing.
        /// </summary>
        public void SetControlEnable(bool IsEnable)
        {
            IsScheduleNameEnable = IsEnable;
            IsScheduleDescriptionEnable = IsEnable;
        }

        public void SetLanguage()
        {
            tb_Name.Text = MultilingualOperation.GetTransText("Name");
            tb_Description.Text = MultilingualOperation.GetTransText("Description");
        }

        protected virtual void OnIsScheduleDescriptionEnableChanged(DependencyPropertyChangedEventArgs e)
        {
            bool selValue = (bool)e.NewValue;
            if (selValue == false)
            {
                ScheduleDescription = "";
            }
        }

        protected virtual void OnIsScheduleNameEnableChanged(DependencyPropertyChangedEventArgs e)
        {
            bool selValue = (bool)e.NewValue;
            if (selValue == false)
            {
                ScheduleName = "";
            }
        }

        private static void OnIsScheduleDescriptionEnableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as NameDescription).OnIsScheduleDescriptionEnableChanged(e);
        }

        private static void OnIsScheduleNameEnableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as NameDescription).OnIsScheduleNameEnableChanged(e);
        }

        #endregion
        #region Properties 12

        /// <summary>
        /// The getter reads tbox_Name.Text rather than the registered property, so it reports what
        /// the box shows at that moment.
        /// </summary>
        public string ScheduleName
        {
            get
            {
                return  tbox_Name.Text;
            }
            set
            {
                SetValue(ScheduleNameProperty, value);
            }
        }

        public string ScheduleDescription
        {
            get
            {
                return tbox_Description.Text;
            }
            set
            {
                SetValue(ScheduleDescriptionProperty, value);
            }
        }

        public bool IsScheduleNameEnable
        {
            get
            {
                return (bool)GetValue(IsScheduleNameEnableProperty);
            }
            set
            {
                SetValue(IsScheduleNameEnableProperty, value);
            }
        }
        public bool IsScheduleDescriptionEnable
        {
            get
            {
                return (bool)GetValue(IsScheduleDescriptionEnableProperty);
            }
            set
            {
                SetValue(IsScheduleDescriptionEnableProperty, value);
            }
        }
        #endregion

        #region DependencyProperties 4
        public static readonly DependencyProperty ScheduleNameProperty =
            DependencyProperty.Register("ScheduleName", typeof(string), typeof(NameDescription), new PropertyMetadata(""));
        public static readonly DependencyProperty ScheduleDescriptionProperty =
            DependencyProperty.Register("ScheduleDescription", typeof(string), typeof(NameDescription), new PropertyMetadata(""));

         /// <summary>
         /// Both enable flags default to false, so their change handlers first run when a caller
         /// sets them to true.
         /// </summary>
         public static readonly DependencyProperty IsScheduleNameEnableProperty = DependencyProperty.Register ("IsScheduleNameEnable", typeof(bool), typeof(NameDescription), new PropertyMetadata(false,OnIsScheduleNameEnableChanged));

        public static readonly DependencyProperty IsScheduleDescriptionEnableProperty = DependencyProperty.Register("IsScheduleDescriptionEnable", typeof(bool), typeof(NameDescription), new PropertyMetadata(false,OnIsScheduleDescriptionEnableChanged));
        #endregion


    }
}
