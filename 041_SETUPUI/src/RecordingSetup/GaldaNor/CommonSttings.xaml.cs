/*
 * Edits the common recording settings: a minimum free space value shown as the stored
 * min_free_space divided by 1024 with one decimal place, plus overwrite and recovery check boxes.
 * SetRecordInfo fills the controls from main.GetRecord_Info. Apply runs GetRecordInfo, which takes
 * the three edited values from the controls and copies every other field from main.RecordInfo. It
 * then stops if IsChanged finds no difference, shows a message if the value is out of range, and
 * otherwise sends the record through main.DataManObj.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using SETUP_UI.Common;
using SETUP_UI.Common.Main;
using DataMan;
using DataMan.common;
using DataMan.Structs;

using CommonClassLibrary.CommonWindow;

namespace SETUP_UI.RecordingSetup.GaldaNor
{
    public partial class CommonSttings : UserControl
    {
        private MainSystem main = MainSystem.Instance();

         /// <summary>
         /// An empty box or a lone "." reads as 0; "2.5" gives 2.5 * 1024 = 2560, and the cast
         /// drops any fraction. Other non-numeric text makes double.Parse throw.
         /// </summary>
         public UInt32 MinSpace{
            get{
                double temp = double.Parse((tbxFreeSpace.Text == string.Empty || tbxFreeSpace.Text == ".") ? "0" : tbxFreeSpace.Text);
                temp *= 1024;
                return (UInt32)temp; //min space
            }
        }

        public byte OverWrite
        {
            get
            {
                // IsChecked is nullable, so Value throws if the check box is ever left in its
                // indeterminate state.
                return (byte)(cbOverWrite.IsChecked.Value ? 1 : 0);
            }
        }

        public byte DiskRecover
        {
            get
            {
                return (byte)(cbDiskRecover.IsChecked.Value ? 1 : 0);
            }
        }

        /// <summary>
        /// The handlers are attached in code after InitializeComponent, so the named controls exist
        /// before they are used.
        /// </summary>
        public CommonSttings()
        {
            InitializeComponent();
           
            btnApply.Click += new RoutedEventHandler(btnApply_Click);
            tbxFreeSpace.TextChanged += new TextChangedEventHandler(tbxFreeSpace_TextChanged);
            
            SetLanguage(); 
        }

        private void tbxFreeSpace_TextChanged(object sender, TextChangedEventArgs e)
        {
            int indexOfDot = 0;

            string value = tbxFreeSpace.Text;
            indexOfDot = value.IndexOf('.');
            
            // True only when two or more characters follow the dot. For "12.34" the dot is at 2
            // and 3 < 4, so one character is trimmed; for "12.3", 3 < 3 is false and the text
            // stays as it is.
            if ((indexOfDot != -1) && (indexOfDot+1 < value.Length-1))
            {
                CommonWindow confirmWindow = new CommonWindow();
                confirmWindow.WindowTitle = LangLib_SL.MultilingualOperation.GetTransText("BribeNex ware");
                confirmWindow.WindowContents = LangLib_SL.MultilingualOperation.GetTransText("You can enter down to one decimal place.");
                confirmWindow.WindowButtonType = ButtonType.OKButton;
                confirmWindow.WindowType = WindowType.Large;
                // When the message closes, focus returns to the box and the caret is placed after
                // the last character.
                confirmWindow.Closed += delegate(object sender2, EventArgs e2)
                {
                    tbxFreeSpace.Focus();
                    tbxFreeSpace.SelectionStart = (tbxFreeSpace.Text).Length;
                };
                confirmWindow.Show();
                // Only the last character is removed. Setting Text raises TextChanged again, so a
                // paste with several extra digits is trimmed one character per pass until one
                // decimal place is left.
                tbxFreeSpace.Text = value.Remove(value.Length - 1);


            }
        }

        public void Refresh()
        {
            SetRecordInfo();
        }

        /// <summary>
        /// Converts the stored value back for display; 2560 / 1024d = 2.5, which is shown as "2.5".
        /// Any nonzero flag value checks its box.
        /// </summary>
        public void SetRecordInfo()
        {
            DataMan.Structs.VNP_RECORD_INFO info = new DataMan.Structs.VNP_RECORD_INFO();
            main.GetRecord_Info(ref info);
            
            //minimun free space
            tbxFreeSpace.Text = (info.min_free_space / 1024d).ToString("0.0");

            //overwrite
            if (info.use_overwrite != 0)
            {
                cbOverWrite.IsChecked = true;
            }
            else
            {
                cbOverWrite.IsChecked = false;
            }

            //diskrecover
            if (info.use_recover_rec != 0)
            {
                cbDiskRecover.IsChecked = true;
            }
            else
            {
                cbDiskRecover.IsChecked = false;
            }
        }

        void btnApply_Click(object sender, RoutedEventArgs e)
        {
            VNP_RECORD_INFO recordInfo = GetRecordInfo();
            VNP_RECORD_INFO originalInfo = main.RecordInfo;

            // Compares only the fields in IsChanged, so nothing is sent when Apply is pressed
            // without an edit.
            if (!IsChanged(originalInfo, recordInfo))
            {
                return;
            }
            // Both operands are integers, so the division truncates before the double conversion.
            // For example, "0.9" becomes 921, and 921 / 1024 = 0, which fails the lower bound.
            double min_free_space = recordInfo.min_free_space / 1024;
            if ((min_free_space > 1000) || (min_free_space < 1))
            {
                CommonWindow confirmWindow = new CommonWindow();
                confirmWindow.WindowTitle = LangLib_SL.MultilingualOperation.GetTransText("BribeNex ware");
                confirmWindow.WindowContents = LangLib_SL.MultilingualOperation.GetTransText("The minimum free space is from 1 to 1,000 GB.");
                confirmWindow.WindowButtonType = ButtonType.OKButton;
                confirmWindow.WindowType = WindowType.Large;
                confirmWindow.Closed += delegate(object sender2, EventArgs e2)
                {
                    tbxFreeSpace.Focus();
                };
                confirmWindow.Show();
                return;
            }
            // Sends the whole record under the GaldaNor recording page id with the set-info
            // command code.
            main.DataManObj.RequestChangeObject(DataMan.Define.PAGE_ID.GALDANOR_REC_SET, (object)recordInfo, (byte)VNC_CMD_CODE.VNCMC_SET_INFO);
        }

        public VNP_RECORD_INFO GetRecordInfo()
        {
            VNP_RECORD_INFO recordInfo = new VNP_RECORD_INFO();
            VNP_RECORD_INFO originalInfo = main.RecordInfo;
            // Uses the same empty-or-dot rule as MinSpace, so a cleared box becomes a free space
            // of 0 and is then rejected by the range check in Apply.
            double minspace = double.Parse((tbxFreeSpace.Text == string.Empty || tbxFreeSpace.Text == ".") ? "0" : tbxFreeSpace.Text);
            bool overwrite = (bool)cbOverWrite.IsChecked;
            bool isDiskRecover = (bool)cbDiskRecover.IsChecked;
            
            //Common setting
            recordInfo.min_free_space = (UInt32)(minspace * 1024);
            recordInfo.use_overwrite = (byte)(overwrite ? 1 : 0);
            recordInfo.use_recover_rec = (byte)(isDiskRecover ? 1 : 0);

            //auto record deltete setting 초기화
            recordInfo.use_autodel_recfile = originalInfo.use_autodel_recfile;
            // A stored duration of 0 is replaced by 365. Because IsChanged compares this field, a
            // stored 0 makes every Apply count as a change.
            recordInfo.rec_autodel_duration = (UInt16)((originalInfo.rec_autodel_duration > 0) ? originalInfo.rec_autodel_duration : 365);

            recordInfo.depth_l = originalInfo.depth_l;
            recordInfo.depth_p = originalInfo.depth_p;
            recordInfo.event_type = originalInfo.event_type;
            recordInfo.forced_del_rec_file = originalInfo.forced_del_rec_file;
            recordInfo.max_pre_rec = originalInfo.max_pre_rec;
            recordInfo.parent_l_uid = originalInfo.parent_l_uid;
            recordInfo.parent_p_uid = originalInfo.parent_p_uid;
            recordInfo.rec_file_size = originalInfo.rec_file_size;
            recordInfo.size = originalInfo.size;
            recordInfo.status = originalInfo.status;
            recordInfo.sub_type = originalInfo.sub_type;
            recordInfo.type = originalInfo.type;
            recordInfo.uid = originalInfo.uid;
            // The byte arrays are cloned so the new record does not share arrays with
            // main.RecordInfo.
            recordInfo.name = (byte[])originalInfo.name.Clone();
            recordInfo.description = (byte[])originalInfo.description.Clone();

            

            return recordInfo;
        }

        /// <summary>
        /// Only the free space, overwrite, recovery and auto-delete fields are compared.
        /// Differences in the other copied fields do not count as a change.
        /// </summary>
        public bool IsChanged(VNP_RECORD_INFO original_info, VNP_RECORD_INFO new_info)
        {
            bool retVal = false;

            if ((original_info.min_free_space != new_info.min_free_space)
                || (original_info.use_autodel_recfile != new_info.use_autodel_recfile)
                || (original_info.rec_autodel_duration != new_info.rec_autodel_duration)
                || (original_info.use_overwrite != new_info.use_overwrite)
                || (original_info.use_recover_rec != new_info.use_recover_rec))
            {
                retVal = true;
            }
            return retVal;
        }


        /// <summary>
        /// Only sets the label, check box and button text; it is called once from the constructor.
        /// </summary>
        public void SetLanguage()
        {
            tbMiniumFreeSpace.Text = LangLib_SL.MultilingualOperation.GetTransText("Minimum Free Space");
            cbOverWrite.Content = LangLib_SL.MultilingualOperation.GetTransText("Overwrite when disk is full.");
            cbDiskRecover.Content = LangLib_SL.MultilingualOperation.GetTransText("automatic recovery");

            //settings
            tbGB.Text = LangLib_SL.MultilingualOperation.GetTransText("GB");

            //button
            btnApply.Content = LangLib_SL.MultilingualOperation.GetTransText("Apply");
        }
    }
}
