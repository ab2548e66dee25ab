/*
 * Shows and edits the name, description, address and port of an Nvr record obtained from the
 * RegisterSystem singleton. Labels are translated once in the constructor, and on Loaded the
 * current Nvr is copied into four string properties, each raising PropertyChanged so bound
 * controls refresh. GetGaldaNorInfo builds a new Nvr from whatever those properties hold at the
 * time it is called.
 */
using SETUP_UI.Common;
using SETUP_UI.Common.Structs;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace SETUP_UI.HardwareSetup.Register.ViewModel
{
    public partial class GaldaNorInfomation : UserControl , INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private RegisterSystem registerSystem;

        public GaldaNorInfomation()
        {
            registerSystem = RegisterSystem.Instance();

            // InitializeComponent must run before SetLanguage, because the tb_ label controls it
            // writes to are created here.
            this.InitializeComponent();
            SetLanguage();
            this.Loaded += (object sender, RoutedEventArgs e) =>
            {
                // Runs on every Loaded, so values typed but not yet read through GetGaldaNorInfo
                // are replaced by the stored record.
                SetChangeNvrInfo();
            };
        }

        private string itemName;
        public string ItemName
        {
            get { return itemName; }
            set
            {
                itemName = value;
                RaisePropertyChanged("ItemName");
            }
        }

        private string itemDescription;
        public string ItemDescription
        {
            get { return itemDescription; }
            set
            {
                itemDescription = value;
                RaisePropertyChanged("ItemDescription");
            }
        }

        private string itemAddress;
        public string ItemAddress
        {
            get { return itemAddress; }
            set
            {
                itemAddress = value;
                RaisePropertyChanged("ItemAddress");
            }
        }

        private string itemPort;
        public string ItemPort
        {
            get { return itemPort; }
            set
            {
                itemPort = value;
                RaisePropertyChanged("ItemPort");
            }
        }

        /// <summary>
        /// Each call returns a fresh Nvr with only these four fields set.
        /// </summary>
        public Nvr GetGaldaNorInfo()
        {
            Nvr nvr = new Nvr();
            nvr.address = ItemAddress;
            nvr.name = itemName;
            // Convert.ToInt32 turns "8080" into 8080 and a null port into 0, but throws
            // FormatException on text such as "" or "80a".
            nvr.storage_remote_port = Convert.ToInt32(ItemPort);
            nvr.description = ItemDescription;

            return nvr;
        }

        public void SetChangeNvrInfo()
        {
            Nvr nvr = registerSystem.GetGaldaNorInfo();

            ItemAddress = nvr.address;
            // The port is kept as text for the TextBox binding and parsed back in GetGaldaNorInfo.
            ItemPort = nvr.storage_remote_port.ToString();
            ItemName = nvr.name;
            ItemDescription = nvr.description;
        }
        public void RaisePropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, so raising is skipped.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public void SetLanguage()
        {
            tb_Name.Text = LangLib_SL.MultilingualOperation.GetTransText("Name");
            tb_Description.Text = LangLib_SL.MultilingualOperation.GetTransText("Description");
            tb_Address.Text = LangLib_SL.MultilingualOperation.GetTransText("IP Address");
            // The port label joins two separately translated words with a space.
            tb_Port.Text = LangLib_SL.MultilingualOperation.GetTransText("System") + " " + LangLib_SL.MultilingualOperation.GetTransText("Port");
        }
    }
}
