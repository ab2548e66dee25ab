/*
 * A grid control that lists disk entries and keeps two bindable flags up to date, which say
 * whether the selected disk can be allocated or released. SetDiskInfo rebuilds the whole list and
 * keeps the selection where it can. AddDiskInfo, UpdateDiskInfo and DeleteDiskInfo change single
 * entries, and they work only on the shared observable collection that the grid is bound to. Each
 * time the selection changes, and at the end of SetDiskInfo, ChangeButtonStatus reads the selected
 * disk's status and sets IsEnableAllocation and IsEnableRelease to match.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SETUP_UI.Common.Main;
using CommonClassLibrary;
using DataMan.Enumerations;
using DataMan.Structs;
using SETUP_UI.Common.Util;
using SETUP_UI.Common.Enums;
using LangLib_SL;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace SETUP_UI.RecordingSetup.GaldaNor
{
    public partial class HDDInfomation : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// The shared instance used to turn a disk name's first character into a drive index, so
        /// that UpdateDiskInfo and DeleteDiskInfo can match entries.
        /// </summary>
        MainSystem main = MainSystem.Instance();

        /// <summary>
        /// The grid's ItemsSource. The grid shows any change made to this collection, so code must
        /// change the collection and never the grid's items.
        /// </summary>
        ObservableCollection<UI_BASE_UNIT> m_obDiskInfo = new ObservableCollection<UI_BASE_UNIT>();

        public HDDInfomation()
        {
            InitializeComponent();

            // The handler is attached before ItemsSource is set, so selecting the first row from
            // SetDiskInfo also updates the flags.
            dgHDDInfo.SelectionChanged += new SelectionChangedEventHandler(dgHDDInfo_SelectionChanged);
            dgHDDInfo.ItemsSource = m_obDiskInfo;

            SetLanguage();
        }

        /// <summary>
        /// Expects the grid to have at least six columns in this fixed order. The headers are set
        /// once by the constructor and again on any later call.
        /// </summary>
        public void SetLanguage()
        {
            //Language localization.

            this.dgHDDInfo.Columns[0].Header = MultilingualOperation.GetTransText("HDD");
            this.dgHDDInfo.Columns[1].Header = MultilingualOperation.GetTransText("Status");
            this.dgHDDInfo.Columns[2].Header = MultilingualOperation.GetTransText("Total space");
            this.dgHDDInfo.Columns[3].Header = MultilingualOperation.GetTransText("Used space");
            this.dgHDDInfo.Columns[4].Header = MultilingualOperation.GetTransText("Free space");
            this.dgHDDInfo.Columns[5].Header = MultilingualOperation.GetTransText("Write");
        }
        #region EVENT / DELEGATE


        void dgHDDInfo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
       
            ChangeButtonStatus();

        }

        #endregion

        #region public MEMBER / METHOD

        public static readonly DependencyProperty IsEnableAllocationProperty =
    DependencyProperty.Register("IsEnableAllocation", typeof(Boolean), typeof(HDDInfomation), null);

        public static readonly DependencyProperty IsEnableReleaseProperty =
    DependencyProperty.Register("IsEnableRelease", typeof(Boolean), typeof(HDDInfomation), null);



        public bool IsEnableAllocation
        {
            get { return (bool)GetValue(IsEnableAllocationProperty); }
        
            set { SetValue(IsEnableAllocationProperty, value); }
        }

        public bool IsEnableRelease
        {
            get { return (bool)GetValue(IsEnableReleaseProperty); }

            set { SetValue(IsEnableReleaseProperty,value); }
        }

        /// <summary>
        /// Rebuilds the list from the given entries. When two entries have the same ObjName, only
        /// the first is kept. The selection index is read before the Clear call and reapplied if it
        /// still fits. For example, with row 3 selected and only two disks left, the selection
        /// stays unchanged, while with no row selected the first row is chosen.
        /// </summary>
        public void SetDiskInfo(System.Collections.Generic.List<VNP_BASE_UNIT> disk_info_list)
        {
            int current_select_index = this.dgHDDInfo.SelectedIndex;

            m_obDiskInfo.Clear();

            for (int i = 0; i < disk_info_list.Count; i++)
            {
                UI_DISK_INFO disk = new UI_DISK_INFO();
                disk.ObjectData = disk_info_list[i];

                // The lambda casts every item to UI_DISK_INFO, so the collection must hold only
                // that type.
                if(m_obDiskInfo.FirstOrDefault((UI_BASE_UNIT item) => ((UI_DISK_INFO)item).ObjName == disk.ObjName) == null)
                {
                    m_obDiskInfo.Add(disk);
                }

            }

            if (current_select_index == -1)
            {
                if (this.m_obDiskInfo.Count > 0)
                {
                    this.dgHDDInfo.SelectedIndex = 0;
                }
            }
            else
            {
                if (this.m_obDiskInfo.Count > current_select_index)
                {
                    this.dgHDDInfo.SelectedIndex = current_select_index;
                }
            }

            // Called even when no selection was set, so the flags still follow the rebuilt list.
            this.ChangeButtonStatus();
        }
        /// <summary>
        /// Appends without the ObjName duplicate check and without updating the flags.
        /// </summary>
        public void AddDiskInfo(VNP_DISK_INFO add_disk)
        {
            UI_DISK_INFO disk = new UI_DISK_INFO();
            disk.ObjectData = add_disk;

            m_obDiskInfo.Add(disk);
        }

        /// <summary>
        /// Replaces every entry whose drive index matches the update's. A match is found by the
        /// first character of disk_name, not by the full name.
        /// </summary>
        public void UpdateDiskInfo(VNP_DISK_INFO update_disk)
        {
            int current_select_index = this.dgHDDInfo.SelectedIndex;

            for (int i = 0; i < m_obDiskInfo.Count; i++)
            {
                UI_DISK_INFO ui_disk_info = m_obDiskInfo[i] as UI_DISK_INFO;
                VNP_DISK_INFO vnp_disk_info = ui_disk_info.ObjectData as VNP_DISK_INFO;

                VNPE_DRIVE_INDEX cur_index = main.GetVNPE_DRIVE_INDEXbyDiskName((char)vnp_disk_info.disk_name[0]);
                VNPE_DRIVE_INDEX update_index = main.GetVNPE_DRIVE_INDEXbyDiskName((char)update_disk.disk_name[0]);

                if (cur_index == update_index)
                {
                    // A new wrapper replaces the old one in place, so the grid sees a replace
                    // change rather than a change to a property.
                    m_obDiskInfo[i] = new UI_DISK_INFO() { ObjectData = update_disk };
                }
            }

            // Reapplies the selection index read before the replacements.
            this.dgHDDInfo.SelectedIndex = current_select_index;
        }

        /// <summary>
        /// Removes entries whose drive index, found from the first character of disk_name, matches
        /// the given disk's.
        /// </summary>
        public void DeleteDiskInfo(VNP_DISK_INFO delete_disk)
        {
            for (int i = 0; i < m_obDiskInfo.Count; i++)
            {
                UI_DISK_INFO ui_disk_info = m_obDiskInfo[i] as UI_DISK_INFO;
                VNP_DISK_INFO vnp_disk_info = ui_disk_info.ObjectData as VNP_DISK_INFO;

                VNPE_DRIVE_INDEX cur_index = main.GetVNPE_DRIVE_INDEXbyDiskName((char)vnp_disk_info.disk_name[0]);
                VNPE_DRIVE_INDEX delete_index = main.GetVNPE_DRIVE_INDEXbyDiskName((char)delete_disk.disk_name[0]);

                if (cur_index == delete_index)
                {
                    m_obDiskInfo.RemoveAt(i);
                }
            }
        }

        public int GetSelectedIndex()
        {
            return this.dgHDDInfo.SelectedIndex;
        }

        #endregion

        #region private MEMBER / METHOD

        /// <summary>
        /// Maps the selected disk's status to the two flags. ALLOCATE enables only release, RELEASE
        /// enables only allocation, and SYSTEM_DISK, any other status or no selection disables
        /// both.
        /// </summary>
        private void ChangeButtonStatus()
        {
            if (this.dgHDDInfo.SelectedItem != null)
            {
                UI_DISK_INFO ui_disk_info = (UI_DISK_INFO)this.dgHDDInfo.SelectedItem;
                VNP_DISK_INFO disk_info = ui_disk_info.ObjectData as VNP_DISK_INFO;

                switch ((DiskStatus)disk_info.disk_status)
                {
                    case DiskStatus.SYSTEM_DISK:

                        IsEnableAllocation = false;
                        IsEnableRelease = false;

                        break;
                    case DiskStatus.ALLOCATE:

                        IsEnableAllocation = false;
                        IsEnableRelease = true;

                        break;
                    case DiskStatus.RELEASE:

                        IsEnableAllocation = true;
                        IsEnableRelease = false;

                        break;
                    default:
                        IsEnableAllocation = false;
                        IsEnableRelease = false;
                        break;
                }

            }
            else
            {
                IsEnableAllocation = false;
                IsEnableRelease = false;
            }
        }


        #endregion

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
