/*
 * Shows a one-row grid labelled "Selected Camera" whose combo-box cells offer resolution, quality,
 * frame-rate and compression choices, and pushes a chosen value onto the cameras listed by the
 * owning VideoSourceTab. The Loaded handler builds that row. Moving to a cell starts edit mode, a
 * combo box opens its list as soon as it loads, and closing the list cancels the edit.
 * cb_SelectionChanged takes the setting from the current column's display index, writes it to the
 * grid row, then copies it to each tab camera that passes a capability check and offers the value.
 * The per-setting handlers instead raise SelectGridChangeData with a setting number.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using SETUP_UI.Common.Main;
using DataMan.Structs;
using SETUP_UI.Common;

namespace SETUP_UI.HardwareSetup.Video.ViewModel
{
    public partial class SelectCamera : UserControl
    {
        /// <summary>
        /// 觸發Event。
        /// </summary>
        public event SelectGridChangeDataEventHandler SelectGridChangeData;

        /// <summary>
        /// 視訊設定的Tab頁
        /// </summary>
        public VideoSourceTab VideoSourceTab { get; set; }     
        /// <summary>
        /// Shared MainSystem instance; cb_SelectionChanged uses it to look up each camera by its
        /// Uid.
        /// </summary>
        MainSystem mainSystem = MainSystem.Instance();

        /// <summary>
        /// 開始初始化視訊來源設定
        /// </summary>
        public SelectCamera()
        {
            InitializeComponent();
            // The grid's rows are built in the Loaded handler rather than here.
            this.Loaded += new RoutedEventHandler(SelectCamera_Loaded);
            this.dg_selectCamera.CurrentCellChanged += (sender, e) =>
                {
                    // Entering a cell puts it straight into edit mode, so its combo box appears
                    // without an extra click.
                    dg_selectCamera.BeginEdit();
                };
        }

        /// <summary>
        /// Empties the four chosen values on every grid row but leaves the option lists in place.
        /// It casts ItemsSource, so it needs the row collection that SelectCamera_Loaded sets.
        /// </summary>
        public void SelectChangeClearItem()
        {
            ObservableCollection<VideoDataSource> VideoSource2 = (ObservableCollection<VideoDataSource>)this.dg_selectCamera.ItemsSource;
            foreach (var outItem in VideoSource2)
            {
                outItem.CompresstionRatioListItem = "";
                outItem.FramerateListItem = "";
                outItem.QualityListItem = "";
                outItem.ResolutionListItem = "";
            }
        }

        /// <summary>
        /// 視訊設定的視訊來源格式設定
        /// </summary>
        /// <returns></returns>
        private ObservableCollection<VideoDataSource> SetVideoSource()
        {
            // The grid always holds this single row. Its "*" index and name mark it as the choice
            // for the selected cameras rather than one camera.
            ObservableCollection<VideoDataSource> VideoSourceList = new ObservableCollection<VideoDataSource>();
            VideoDataSource Item = new VideoDataSource();
            Item.CameraIndex = "*";
            Item.CameraName = "Selected Camera";
            Item.ResolutionList = SetResolutionDisplay();
            Item.QualityList = SetQualityDisplay();
            Item.FramerateList = SetFramerateDisplay();
            Item.CompresstionRatioList = SetCompreDisplay();
            // All four option columns are made visible for this row.
            Item.ResolutionListVisibility = Visibility.Visible;
            Item.QualityListVisibility = Visibility.Visible;
            Item.FramerateListVisibility = Visibility.Visible;
            Item.CompresstionRatioListVisibility = Visibility.Visible;
            VideoSourceList.Add(Item);
            return VideoSourceList;
        }

        /// <summary>
        /// 視訊設定的視訊解析度
        /// </summary>
        /// <returns></returns>
        private List<string> SetResolutionDisplay()
        {
            // Resolution labels run from the smallest to the largest pixel size; the label text is
            // what gets matched against each camera's own resolution list.
            List<string> QualityList = new List<string>() { "QQVGA(160*120)", "QVGA(320*180)", "QVGA(320*240)", 
                "CIF(352*240)", "CIF(352*288)", "VGA(640*360)", "VGA(640*480)", "4CIF(704*480)", 
                "4CIF(704*576)", "D1(720*480)", "D1(720*576)", "SVGA(800*450)", "SVGA(800*600)", 
                "XGA(1024*768)", "D4(1280*720)", "SXGA(1280*960)", "SXGA(1280*1024)", "UXGA(1600*1200)", 
                "D3(1920*1080)", "QXGA(2048*1536)" };
            return QualityList;
        }

        /// <summary>
        /// 視訊設定的視訊格式品質
        /// </summary>
        /// <returns></returns>
        private List<string> SetQualityDisplay()
        {
            List<string> QualityList = new List<string>();
            // Yields the strings "1" through "20", 20 entries.
            for (int i = 1; i <= 20; i++)
            {
                QualityList.Add(i.ToString());
            }
            return QualityList;
        }

        /// <summary>
        /// 視訊設定的視訊畫面更新
        /// </summary>
        /// <returns></returns>
        private List<string> SetFramerateDisplay()
        {
            List<string> FramerateList = new List<string>();
            // Yields "1fps" through "30fps"; the "fps" suffix is part of the value matched against
            // cameras' frame-rate lists.
            for (int i = 1; i <= 30; i++)
            {
                FramerateList.Add(i.ToString() + "fps");
            }
            return FramerateList;
        }

        /// <summary>
        /// 視訊設定的視訊壓縮比例
        /// </summary>
        /// <returns></returns>
        private List<string> SetCompreDisplay()
        {
            List<string> QualityList = new List<string>();
            // Same "1" to "20" range as the quality list.
            for (int i = 1; i <= 20; i++)
            {
                QualityList.Add(i.ToString());
            }
            return QualityList;
        }

        private void SelectCamera_Loaded(object sender, RoutedEventArgs e)
        {
            // The row is rebuilt each time the control loads, so any earlier choices on it are
            // replaced.
            this.dg_selectCamera.ItemsSource = SetVideoSource();
        }

        private void cb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var myComboBox = sender as ComboBox;
            // A null selection, for example after cb_Loaded clears the index, gives a null
            // mString.
            var mString = myComboBox.SelectedItem as String;
            ObservableCollection<VideoDataSource> VideoSource2 = (ObservableCollection<VideoDataSource>)this.dg_selectCamera.ItemsSource;
            foreach (var outItem in VideoSource2)
            {
                // The column's display index picks the setting: 2 resolution, 3 quality, 4 frame
                // rate, 5 compression. Any other index changes nothing.
                int iSelectIndex = this.dg_selectCamera.CurrentColumn.DisplayIndex;
                switch (iSelectIndex)
                {
                    case 2:
                        outItem.ResolutionListItem = mString;
                        break;
                    case 3:
                        outItem.QualityListItem = mString;
                        break;
                    case 4:
                        outItem.FramerateListItem = mString;
                        break;
                    case 5:
                        outItem.CompresstionRatioListItem = mString;
                        break;

                }
            }
            {
                // VideoSourceTab must be assigned before a selection is made, since its current
                // camera list is read here.
                List<VideoDataSource> listSelectVideo = VideoSourceTab.CurrentVideoDataSources;
                foreach (var inItem in listSelectVideo)
                {
                    VNP_CAMERA info = mainSystem.GetCamera(inItem.CameraUid);
                    {
                        // Only cameras found by MainSystem whose unit_cap has the 16384 bit set
                        // take the value; others are left as they are.
                        if (info != null && (info.unit_cap & 16384) != 0)
                        {
                            switch (this.dg_selectCamera.CurrentColumn.DisplayIndex)
                            {
                                case 2:
                                    // A camera is updated only if its current choice is non-null
                                    // and its own option list contains the exact string, so values
                                    // a camera does not offer are skipped.
                                    if (inItem.ResolutionListItem != null && inItem.ResolutionList.Contains(mString))
                                    {
                                        inItem.ResolutionListItem = mString;
                                        // The stored index is one-based. A value at zero-based
                                        // position 2 in the camera's list gives a select index of
                                        // 3.
                                        inItem.ResolutionListSelectIndex = inItem.ResolutionList.IndexOf(mString, 0) + 1;
                                    }
                                    break;
                                case 3:
                                    if (inItem.QualityListItem != null && inItem.QualityList.Contains(mString))
                                    {
                                        inItem.QualityListItem = mString;
                                        inItem.QualityListSelectIndex = inItem.QualityList.IndexOf(mString, 0) + 1;
                                    }
                                    break;
                                case 4:
                                    if (inItem.FramerateListItem != null && inItem.FramerateList.Contains(mString))
                                    {
                                        inItem.FramerateListItem = mString;
                                        inItem.FramerateListSelectIndex = inItem.FramerateList.IndexOf(mString, 0) + 1;
                                    }
                                    break;
                                case 5:
                                    if (inItem.CompresstionRatioListItem != null && inItem.CompresstionRatioList.Contains(mString))
                                    {
                                        inItem.CompresstionRatioListItem = mString;
                                        inItem.CompresstionRatioListSelectIndex = inItem.CompresstionRatioList.IndexOf(mString, 0) + 1;
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the choice to the grid's selected row and reports it to subscribers. The event is
        /// raised only when at least one handler is attached.
        /// </summary>
        private void cb_Quality_SelectionChanged(object sender, SelectionChangedEventArgs e)//選擇畫質品質切換
        {
            var myComboBox = sender as ComboBox;
            var mString = myComboBox.SelectedItem as String;
            var index = dg_selectCamera.SelectedIndex;
            VideoDataSource item = (VideoDataSource)dg_selectCamera.SelectedItem;
            item.QualityListItem = mString;
            if (SelectGridChangeData != null)
            {
                SelectGridChangeDataEventArg EventArgs = new SelectGridChangeDataEventArg();//Event參數宣告。
                EventArgs.ChangeCameraDataInfo = mString;
                // The event's setting numbers (2 quality, 3 frame rate, 4 compression) are one
                // lower than the grid column display indexes used in cb_SelectionChanged.
                EventArgs.ChnageCameraDataNumber = 2;
                this.SelectGridChangeData(this, EventArgs);
            }
        }

        private void cb_Framerate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var myComboBox = sender as ComboBox;
            var mString = myComboBox.SelectedItem as String;
            var index = dg_selectCamera.SelectedIndex;
            // Casting SelectedItem assumes a row is selected; with no selection item is null.
            VideoDataSource item = (VideoDataSource)dg_selectCamera.SelectedItem;
            item.FramerateListItem = mString;
            if (SelectGridChangeData != null)
            {
                SelectGridChangeDataEventArg EventArgs = new SelectGridChangeDataEventArg();//Event參數宣告。
                EventArgs.ChangeCameraDataInfo = mString;
                // Number 3 identifies a frame-rate change to subscribers.
                EventArgs.ChnageCameraDataNumber = 3;
                this.SelectGridChangeData(this, EventArgs);
            }
        }

        private void cb_Compree_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var myComboBox = sender as ComboBox;
            var mString = myComboBox.SelectedItem as String;
            var index = dg_selectCamera.SelectedIndex;
            VideoDataSource item = (VideoDataSource)dg_selectCamera.SelectedItem;
            item.CompresstionRatioListItem = mString;
            if (SelectGridChangeData != null)
            {
                SelectGridChangeDataEventArg EventArgs = new SelectGridChangeDataEventArg();//Event參數宣告。
                EventArgs.ChangeCameraDataInfo = mString;
                EventArgs.ChnageCameraDataNumber = 4;
                // Number 4 identifies a compression-ratio change to subscribers.
                this.SelectGridChangeData(this, EventArgs);
            }
        }

        private void cb_Loaded(object sender, RoutedEventArgs e)
        {
            var myComboBox = sender as ComboBox;
            // Clearing the selection first means any value picked next raises SelectionChanged,
            // even one equal to the earlier choice.
            myComboBox.SelectedIndex = -1;
            // The list opens right away, so the user picks a value in the same click that began
            // editing.
            myComboBox.IsDropDownOpen = true;
        }

        private void cb_DropDownClosed(object sender, EventArgs e)
        {
            // Leaves edit mode once the list closes, which hands the cell back to its display
            // template.
            dg_selectCamera.CancelEdit();
            var myComboBox = sender as ComboBox;
        }
     
    }
}
