/*
 * Shows one grid row per channel with video, audio, audio-recording and covert settings loaded
 * from CameraSystem, and keeps those settings consistent while they are edited. Refresh fills
 * numbered empty rows up to MainSystem.MaxChannel and swaps in activated cameras at their item
 * index. Row combo boxes open on the first click and write the choice into the selected row, while
 * ComboBox_DropDownClosed and the covert header check-box handlers apply the same rules to every
 * row with a nonzero Camerauid. Combo index 0 pairs with "On" and 1 with "Off", and turning video
 * or audio off forces the settings that depend on it off too.
 */
using System;
using System.Windows.Controls;
using SETUP_UI.HardwareSetup.Camera;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using SETUP_UI.Common.Main;
using System.Windows;
using SETUP_UI.Common.DatagridPager;
using DataMan_SL.Hardware_Set.Camera;

namespace SETUP_UI.HardwareSetup.Camera.ViewModel
{
    /// <summary>
    /// Camera Range Setup 
    /// </summary>
    public partial class CameraDataGrid : UserControl
    {
        // Camera DataGrid Header Template 
        private CheckBox templateCovert;

        // Camera DataGrid에 Data를 처리하는 클래스 
        private CameraSystem cameraSystem = CameraSystem.Instance();

        // SETUP_UI  기본 클래스 
        MainSystem mainSystem = MainSystem.Instance();

        public CameraDataGrid()
        {
  
            InitializeComponent();

            // Data is fetched from CameraSystem when the control is loaded, not here in the
            // constructor.
            this.Loaded +=new System.Windows.RoutedEventHandler(CameraDataGrid_Loaded);
            
            // Hooked so that moving onto a cell of a real camera row can put that cell straight
            // into edit mode.
            this.cameraDataGrid.CurrentCellChanged += new EventHandler<EventArgs>(cameraDataGrid_CurrentCellChanged);
        }
       
        /// <summary>
        /// Camera Row를 선택을 방지하고 Data Edit 가능한 Colum만 첫번째 Click으로 Active 되게 한다  
        /// </summary>
        private void cameraDataGrid_CurrentCellChanged(object sender, EventArgs e)
        {
         
            // Rows with Camerauid 0 are treated as empty throughout this grid and never enter edit
            // mode; the null check comes first so the property is not read without a selection.
            if (cameraDataGrid.SelectedItem != null && (cameraDataGrid.SelectedItem as CameraDataSource).Camerauid != 0)
            {
                
                // The column at display index 6 is not put into edit mode here.
                if (cameraDataGrid.CurrentColumn.DisplayIndex == 6)
                {
                    CameraDataSource source = (CameraDataSource)cameraDataGrid.SelectedItem;
                }
                else
                {
                    // Starting the edit as soon as the current cell changes lets an editable
                    // column react to the first click.
                    cameraDataGrid.BeginEdit();             
                }                
                
            }                  
        }

        /// <summary>
        /// Camera Data를 받아온다 
        /// Camera Data Source 형식 
        /// </summary>
        public ObservableCollection<CameraDataSource> GetSelectItemData()
        {
            // Returns the rows the grid currently shows, with any edits the handlers made to them,
            // or null if the source is not an ObservableCollection of CameraDataSource.
            return cameraDataGrid.ItemsSource as ObservableCollection<CameraDataSource>;
        }

        /// <summary>
        /// Camera Data Set
        /// </summary>
        public void SetDataGridSource(ObservableCollection<CameraDataSource> Data)
        {
            // Unlike Refresh, no placeholder rows are added, so the caller supplies every row; the
            // combo and check-box handlers then edit these same objects.
            this.cameraDataGrid.ItemsSource = Data;         
        }            

        /// <summary>
        /// 최초 한번만 로드가 된다  Data를 가져온다 
        /// </summary>
        private void CameraDataGrid_Loaded(object sender, RoutedEventArgs e)
        {               
            Refresh();
        }

        /// <summary>
        /// DB상의 Camera Data를 가져온다 
        /// </summary>
        public void Refresh()
        {
            // A new collection is built on each call, so edits made to the previously shown rows
            // are dropped once it is assigned.
            ObservableCollection<CameraDataSource> data = new ObservableCollection<CameraDataSource>();

            IEnumerable<HardwareCamera> ie = cameraSystem.GetCameraData();

            // When CameraSystem returns null the method ends before touching the grid, which keeps
            // whatever rows it already shows.
            if (ie == null)
            {
              
                return;                
            }

            // One placeholder per channel with only CameraIndex set, numbered from 1; with
            // MaxChannel 4 the rows read 1, 2, 3 and 4.
            for (int i = 0; i < mainSystem.MaxChannel; i++)
            {
                data.Add(new CameraDataSource() 
                { 
                    CameraIndex = (i+1).ToString() 
                }); 
            }

            foreach (HardwareCamera hardwareCamera in ie)
            {
                // Only cameras with IsActivation equal to 1 replace a placeholder; any other value
                // leaves that channel row as a placeholder.
                if (hardwareCamera.IsActivation ==1)
                {
                    CameraDataSource camera = new CameraDataSource();

                    camera.CameraIndex =hardwareCamera.ItemIndex.ToString();
                    camera.ParentDevice =  hardwareCamera.ParentDevice;
                    camera.CameraName = hardwareCamera.CameraName;
                    camera.Camerauid = hardwareCamera.CameraUid;
                    // Byte flags become the strings the combo handlers compare against: 1 gives
                    // "On" and any other value "Off".
                    camera.SelectVideoString = (hardwareCamera.VideoOn == 1 ? "On" : "Off");

                    camera.IsSupportAudio = hardwareCamera.IsSupportAudio;
                    
                    // Audio can only show On when the camera supports it, so a stored AudioOn of 1
                    // on an unsupported camera still shows Off.
                    if (hardwareCamera.IsSupportAudio == true)
                    {                        
                        camera.SelectAudioString = (hardwareCamera.AudioOn == 1 ? "On" : "Off");
                    }
                    else
                    {
                        camera.SelectAudioString = "Off";                  
                    }

                    // Recording needs both audio support and audio on; for example AudioOn 0 with
                    // AudioRecOn 1 shows recording as Off.
                    if (hardwareCamera.IsSupportAudio == true && hardwareCamera.AudioOn == 1)
                    {                        
                        camera.SelectAudioRecString = (hardwareCamera.AudioRecOn == 1 ? "On" : "Off");                    
                    }
                    else
                    {
                        camera.SelectAudioRecString = "Off";  
                    }

                    // Any nonzero IsConvert counts as covert.
                    camera.Covert = ((hardwareCamera.IsConvert == 0) ? false : true);

                    camera.CovertVisible = System.Windows.Visibility.Visible;

                    // Video Off disables covert for this row, so the header check-box handlers
                    // skip it; with video On, CovertEnable is not set here.
                    if (camera.SelectVideoString== "Off")
                    {
                        camera.CovertEnable = false;
                    }                  

                    // ItemIndex is 1-based: a camera with ItemIndex 3 replaces the placeholder at
                    // position 2, keeping one row per channel in order. An ItemIndex outside 1 to
                    // MaxChannel makes RemoveAt throw, and a repeated ItemIndex leaves only the
                    // last camera with it.
                    data.RemoveAt(hardwareCamera.ItemIndex - 1);
                    data.Insert(hardwareCamera.ItemIndex - 1, camera);
                }
            }

            // The grid receives the rows only after every activated camera has been placed.
            cameraDataGrid.ItemsSource = data;
        }
     
        #region #.DataGrid ComboBox Value Change


        
        /// <summary>
        /// DataGird VideoComboBox Value Changed
        /// 값이 변경되면 미리 설정된 dispaly information 이 변경된 value로 바뀐다
        /// </summary>
        private void cb_Video_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 means On and 1 means Off; any other index, such as -1, leaves the row
            // unchanged.
            int selectValue = ((ComboBox)sender).SelectedIndex;

            ObservableCollection<CameraDataSource> collection = cameraDataGrid.ItemsSource as ObservableCollection<CameraDataSource>;

            foreach (CameraDataSource source in collection)
            {
                // The change lands only on the row that equals the grid's SelectedItem.
                if (source.Equals(cameraDataGrid.SelectedItem) )
                {
                    if (selectValue == 0)
                    {                                                
                        source.SelectVideoString = "On"; 
                        source.SelectVideoIndex = 0;
                   
                        source.CovertEnable = true;
                    }
                    else if (selectValue == 1)
                    {                    
                        // Turning video off also forces audio and recording off and clears and
                        // disables covert; turning it back on re-enables covert but leaves audio
                        // and recording Off.
                        source.SelectVideoString = "Off";   
                        source.SelectVideoIndex = 1;

                        source.SelectAudioString = "Off";
                        source.SelectAudoIndex = 1;

                        source.SelectAudioRecString = "Off";
                        source.SelectAudoRecIndex = 1;

                        source.Covert = false;
                        source.CovertEnable = false;                    
                    }                    
                }
            }
        }

        /// <summary>
        /// DataGird ADComboBox Value Changed
        /// 값이 변경되면 미리 설정된 dispaly information 이 변경된 value로 바뀐다
        /// </summary>
        private void cb_Audio_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int selectValue = ((ComboBox)sender).SelectedIndex;

            ObservableCollection<CameraDataSource> collection = cameraDataGrid.ItemsSource as ObservableCollection<CameraDataSource>;

            foreach (CameraDataSource source in collection)
            {
                if (source.Equals(cameraDataGrid.SelectedItem))
                {
                    // An unsupported camera is forced Off for audio and recording whatever was
                    // chosen.
                    if (source.IsSupportAudio==true)
                    {
                        if (selectValue == 0)
                        {                        
                            source.SelectAudioString = "On"; 
                            source.SelectAudoIndex = 0;
                        }
                        else if (selectValue == 1)
                        {                        
                            // Audio Off also turns recording off. Video is not checked here,
                            // because cb_Loaded cancels the edit of the audio combo while video is
                            // Off.
                            source.SelectAudioString = "Off";  
                            source.SelectAudoIndex = 1;

                            source.SelectAudioRecString = "Off";   
                            source.SelectAudoRecIndex = 1;
                        }
                    }
                    else
                    {
                        source.SelectAudioString = "Off";  
                        source.SelectAudoIndex = 1;       

                        source.SelectAudioRecString = "Off";
                        source.SelectAudoRecIndex = 1;
                    }
                }

            }
        }

        /// <summary>
        /// DataGird ADRecComboBox Value Changed
        /// 값이 변경되면 미리 설정된 dispaly information 이 변경된 value로 바뀐다
        /// </summary>
        private void cb_AudioRec_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int selectValue = ((ComboBox)sender).SelectedIndex;

            ObservableCollection<CameraDataSource> collection = cameraDataGrid.ItemsSource as ObservableCollection<CameraDataSource>;

            foreach (CameraDataSource source in collection)
            {
                if (source.Equals(cameraDataGrid.SelectedItem))
                {
                    // Recording follows the same rule as audio: unsupported cameras stay Off, and
                    // the audio state is not checked here because cb_Loaded cancels the edit while
                    // video or audio is Off.
                    if (source.IsSupportAudio ==true)
                    {
                        if (selectValue == 0)
                        {                       
                            source.SelectAudioRecString = "On";  
                            source.SelectAudoRecIndex = 0;
                        }
                        else if (selectValue == 1)
                        {                         
                            source.SelectAudioRecString = "Off";  
                            source.SelectAudoRecIndex = 1;
                        }               
                    }
                    else
                    {
                        source.SelectAudioRecString = "Off"; 
                        source.SelectAudoRecIndex = 1;
                    }
                }                     
            }
        }
        #endregion

        /// <summary>
        /// Combobox를 초기화하고 펼처진 목록을 보여지게 한다
        /// </summary>
        private void cb_Loaded(object sender, RoutedEventArgs e)
        {                     
            // Refuses edits that the row's state does not allow, seeds the combo from the row,
            // then opens its list so one click is enough.
            ComboBox currentCombo = (ComboBox)sender;            
           
            CameraDataSource cameraData = (CameraDataSource)cameraDataGrid.SelectedItem;

            // A Camerauid of 0 marks an empty row; cancelling the edit returns the cell to display
            // mode and skips the drop-down.
            if (cameraData.Camerauid <= 0)
            {                              
                cameraDataGrid.CancelEdit();
               
                return;
            }

            // The combo is identified by its Name, so these case strings must match the combos'
            // names; an unmatched name still opens the list without seeding it.
            switch (currentCombo.Name)
            {
                case "cb_Video":

                    // DiaplayText gets the row's current string and SelectedIndex the stored
                    // index, so the list opens on the value already saved.
                    cameraData.DiaplayText = cameraData.SelectVideoString;

                    currentCombo.SelectedIndex = cameraData.SelectVideoIndex;

                    break;

                case "cb_Audio":

                      
                    // Audio can be edited only when video is On and the camera supports audio.
                    if ((cameraDataGrid.SelectedItem as CameraDataSource).SelectVideoString == "Off")
                    {
                        cameraDataGrid.CancelEdit();
                        return;
                    }
                    else if ((cameraDataGrid.SelectedItem as CameraDataSource).IsSupportAudio != true)
                    {
                        cameraDataGrid.CancelEdit();
                        return;
                    }

                   
                    cameraData.DiaplayText = cameraData.SelectAudioString;

                    currentCombo.SelectedIndex = cameraData.SelectAudoIndex;            
                 
                    break;
                case "cb_AudioRec":

                    // Recording needs video On, audio On and audio support; if any of these is
                    // missing, the edit is cancelled.
                    if ((cameraDataGrid.SelectedItem as CameraDataSource).SelectVideoString == "Off" || (cameraDataGrid.SelectedItem as CameraDataSource).SelectAudioString == "Off")
                    {
                        cameraDataGrid.CancelEdit();
                        return;
                    }
                    else if ((cameraDataGrid.SelectedItem as CameraDataSource).IsSupportAudio != true)
                    {
                        cameraDataGrid.CancelEdit();
                        return;
                    }

                    cameraData.DiaplayText = cameraData.SelectAudioRecString;

                    currentCombo.SelectedIndex = cameraData.SelectAudoRecIndex;
                    break;
            }

            // Opening the list here saves the user a second click on the combo.
            currentCombo.IsDropDownOpen = true;
        }

        /// <summary>
        /// Drop Down Closed Event 발생시 DataGird Row 선택 복원 
        /// CurrentCellChanged Event에 의해서 Row가 선택되는것을 방지하기 위해서 사용한다
        /// </summary>
        private void cb_DropDownClosed(object sender, EventArgs e)
        {
            // The choice was already written to the row by the SelectionChanged handler, so
            // cancelling only ends the cell's edit mode.
            cameraDataGrid.CancelEdit();
        }

        /// <summary>
        /// Template상의 Covert CheckBox Unchecked Event 발생시 이벤트 삽입 
        /// 초기화 
        /// </summary>
        private void Header_Unchecked(object sender, RoutedEventArgs e)
        {                  
            ObservableCollection<CameraDataSource> collection = (cameraDataGrid.ItemsSource as ObservableCollection<CameraDataSource>);

            foreach (CameraDataSource source in collection)
            {
                // Empty rows and rows with CovertEnable false, such as those with video Off, keep
                // their covert value.
                if (source.Camerauid !=0 && source.CovertEnable == true)
                {
                    source.Covert = false;

                
                }
            }
        }

        /// <summary>
        /// Template상의 Covert CheckBox Checked Event 발생시 이벤트 삽입 
        /// 초기화 
        /// </summary>
        private void Header_Checked(object sender, RoutedEventArgs e)
        {
            ObservableCollection<CameraDataSource> collection = (cameraDataGrid.ItemsSource as ObservableCollection<CameraDataSource>);

            foreach (CameraDataSource source in collection)
            {
                // Same filter as the unchecked case, so checking the header sets covert only on
                // enabled, non-empty rows.
                if (source.Camerauid != 0 && source.CovertEnable == true)
                {

                    source.Covert = true;

                }
            }
        }
          
        /// <summary>
        /// ComboBox 펼쳐질때 빈값으로 초기화 
        /// </summary>
        private void ComboBox_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox combo = sender as ComboBox;    

            // With the selection cleared to -1 when the list opens, ComboBox_DropDownClosed sees
            // -1 if the list is closed without a pick.
            combo.SelectedIndex = -1;
        }

        /// <summary>
        /// Header상의ComboBox에 따라서 Video Data Value 변경을 처리한다 
        /// </summary>
        private void ComboBox_DropDownClosed(object sender, EventArgs e)
        {
            ObservableCollection<CameraDataSource> collection = (cameraDataGrid.ItemsSource as ObservableCollection<CameraDataSource>);          
    
            // 0 means On and 1 means Off; -1 turns nothing On or Off, except that cameras without
            // audio support are still forced Off in the audio and recording cases.
            int selectValue = ((ComboBox)sender).SelectedIndex;

            ComboBox currentCombo = (ComboBox)sender;
   
            switch (currentCombo.Name)
            {
                case "cb_Video":

                    // Video applies to every non-empty row with the same cascade as
                    // cb_Video_SelectionChanged.
                    foreach (CameraDataSource source in collection)
                    {
                      
                            if (source.Camerauid!= 0)
                            {
                                if (selectValue == 0)
                                {                                                
                                    source.SelectVideoString = "On"; 
                                    source.SelectVideoIndex = 0;
                   
                                    source.CovertEnable = true;
                                }
                                else if (selectValue == 1)
                                {                    
                                    source.SelectVideoString = "Off";   
                                    source.SelectVideoIndex = 1;

                                    source.SelectAudioString = "Off";
                                    source.SelectAudoIndex = 1;

                                    source.SelectAudioRecString = "Off";
                                    source.SelectAudoRecIndex = 1;

                                    source.Covert = false;
                                    source.CovertEnable = false;                    
                                }      
                            }                   
                        
                    }
           
                    break;
                case "cb_Audio":

                    foreach (CameraDataSource source in collection)
                    {                     
                            if (source.Camerauid != 0)
                            {
                                if (source.IsSupportAudio == true)
                                {
                                    if (selectValue == 0)
                                    {
                                        // Audio On takes effect only on rows whose video is On;
                                        // with two supported cameras, one with video On and one
                                        // Off, only the first turns audio On.
                                        if (source.SelectVideoString == "On")
                                        {                         
                                            source.SelectAudioString = "On";
                                            source.SelectAudoIndex = 0;
                                        }
                                     
                                    }
                                    else if (selectValue == 1)
                                    {                        
                                        source.SelectAudioString = "Off";
                                        source.SelectAudoIndex = 1;

                                        source.SelectAudioRecString = "Off";
                                        source.SelectAudoRecIndex = 1;
                                    }
                                }
                                else
                                {
                                    // Cameras without audio support are forced Off on every close,
                                    // whatever index was picked.
                                    source.SelectAudioString = "Off";
                                    source.SelectAudoIndex = 1;

                                    source.SelectAudioRecString = "Off";
                                    source.SelectAudoRecIndex = 1;
                                }
                            }                     
                        
                    }
                    break;
                case "cb_AudioRec":

                    foreach (CameraDataSource source in collection)
                    {
                            if (source.Camerauid != 0)
                            {
                                if (source.IsSupportAudio == true)
                                {
                                    if (selectValue == 0)
                                    {
                                        // Recording On takes effect only on rows whose audio is
                                        // already On.
                                        if (source.SelectAudioString == "On")
                                        {    
                                            source.SelectAudioRecString = "On";
                                            source.SelectAudoRecIndex = 0;
                                        }                                      
                                    }
                                    else if (selectValue == 1)
                                    {                        
                                        source.SelectAudioRecString = "Off";
                                        source.SelectAudoRecIndex = 1;
                                    }
                                }
                                else
                                {
                                    source.SelectAudioRecString = "Off";
                                    source.SelectAudoRecIndex = 1;
                                }
                            }                  
                        
                    }
                    break;

                default:
                    break;
            }           
        }

        /// <summary>
        /// 모든 Camera가 Covert 상태이면 Header CheckBox를 체크한다
        /// </summary>
        private void cbHeaderMotion_Loaded(object sender, RoutedEventArgs e)
        {
            // The null checks let the handler return quietly if the grid or its source is not set
            // yet.
            if (cameraDataGrid == null) return;

            ObservableCollection<CameraDataSource> collection = (cameraDataGrid.ItemsSource as ObservableCollection<CameraDataSource>);

            if (collection == null) return;

            foreach (CameraDataSource source in collection)
            {
                // One non-empty row without covert leaves the header box as it is, and this
                // handler never clears it; with no non-empty rows the loop finds nothing and the
                // box is checked.
                if (source.Camerauid != 0 && source.Covert == false)
                {                   
                    return;                 
                }
            }

            // A sender that is not a CheckBox is ignored.
            CheckBox cb = sender as CheckBox;

            if (cb != null)
            {
                cb.IsChecked = true;
            }           
        }
    }
}
