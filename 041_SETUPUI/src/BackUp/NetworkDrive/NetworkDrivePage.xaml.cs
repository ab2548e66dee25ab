/*
 * Collects the network-backup retry and auto-delete settings from two user controls, checks their
 * ranges, and passes one assembled NetworkBackUp to NetworkDriveSystem when Apply is clicked.
 * OpenPage reloads both controls from stored data and subscribes to MainSystem's UI event, and
 * ClosePage removes that subscription, so the two calls should be made in pairs. Any range failure
 * shows a translated error and returns before anything is saved.
 */
using System.Windows.Controls;
using LangLib_SL;
using CommonClassLibrary;
using SETUP_UI.Common;
using SETUP_UI.Common.Main;
using SETUP_UI.Common.Structs;

namespace SETUP_UI.BackUp.NetworkDrive
{
    public partial class NetworkDrivePage : Page, ISubPage
    {
        /// <summary>
        /// Shared singleton that receives the validated settings in ChangedData.
        /// </summary>
        private NetworkDriveSystem networkDriveSystem = NetworkDriveSystem.Instance();
        private MainSystem mainSystem = MainSystem.Instance();

        public NetworkDrivePage()
        {
            InitializeComponent();
            // Apply is the only path into validation and saving.
            this.btn_Apply.Click += (sender, e) => ChangedData();
            SetLanguage();
        }

        public void SetLanguage()
        {
            //Header
            this.tb_NetworkRetry.Text = MultilingualOperation.GetTransText("Network connection retry");
            //Content
            this.uc_NetworkConnectionRetry.SetLanguage();
            this.uc_BackupDate.SetLanguage();
            //BTN
            this.btn_Apply.Content = MultilingualOperation.GetTransText("Apply");
        }
        /// <summary>
        /// Every check runs before SetNetworkBackUpData, so a bad value leaves the stored settings
        /// untouched. A value that can't be converted, such as a retry cycle of 300 that doesn't
        /// fit in a byte, throws inside Convert and ends in the catch with the generic message
        /// instead of the range message.
        /// </summary>
        private void ChangedData()
        {
            //User Contorls Check
            try
            {
                var networkBackUP = new NetworkBackUp();

                //Network Connetion Retry
                var retryCycle = System.Convert.ToByte(this.uc_NetworkConnectionRetry.Minute);
                // The cycle must be 5 to 60 inclusive, so 4 or 61 is rejected and 5 is accepted.
                if (retryCycle < 5 || retryCycle > 60)
                {
                    CommonWindow.WindowManager.ShowErrWindow(
                        MultilingualOperation.GetTransText("The retry cycle will be limited between 5 and 60.")
                        );
                    return;
                }
                else
                {
                    networkBackUP.retry_cycle = retryCycle;
                }

                // A finite count must be 1 to 999.
                if (!this.uc_NetworkConnectionRetry.IsUnlimited)
                {
                    var retryCount = System.Convert.ToUInt16(this.uc_NetworkConnectionRetry.Times);
                    if (retryCount < 1 || retryCount > 999)
                    {
                        CommonWindow.WindowManager.ShowErrWindow(
                            MultilingualOperation.GetTransText("The retry count will be limited between 1 and 999.")
                            );
                        return;
                    }
                    else
                    {
                        networkBackUP.retry_count = retryCount;
                    }
                }
                else
                {
                    // Unlimited is stored as 1000, one past the largest finite count this page
                    // accepts.
                    networkBackUP.retry_count = 1000;
                }

                //Auto Deletion Of File
                networkBackUP.use_autodel = System.Convert.ToByte(this.uc_BackupDate.AutoDeleteFile);
                // With auto delete off, autodel_duration is not assigned and keeps whatever new
                // NetworkBackUp() gave it.
                if (this.uc_BackupDate.AutoDeleteFile)
                {
                    var adDay = System.Convert.ToUInt16(this.uc_BackupDate.AutoDeleteDays);
                    if (adDay < 1 || adDay > 365)
                    {
                        CommonWindow.WindowManager.ShowErrWindow(
                            MultilingualOperation.GetTransText("The auto deletion range will be limited between 1 and 365.")
                            );
                        return;
                    }
                    else
                    {
                        networkBackUP.autodel_duration = adDay;
                    }
                }
                networkDriveSystem.SetNetworkBackUpData(networkBackUP);
            }
            catch
            {
                CommonWindow.WindowManager.ShowErrWindow(
                            MultilingualOperation.GetTransText("At least one of the parameters is invalid.")
                            );
            }
        }

        #region MainSystem Event
        private void mainSystem_UIEvent(object sender, UIEventArgs e)
        {
        }
        #endregion
        #region ISubPage Members

        public void OpenPage()
        {
            // Subscribed here and removed in ClosePage; a second OpenPage without a ClosePage in
            // between would add the handler twice.
            this.mainSystem.UIEvent += new MainSystem.UIEventSink(mainSystem_UIEvent);
            //User Control Update
            this.uc_NetworkConnectionRetry.SetConnectionRetryData();
            this.uc_BackupDate.SetAutoDeleteFileData();
        }

        public void ClosePage()
        {
            // A new delegate wrapping the same instance method compares equal, so this removes the
            // handler added in OpenPage.
            this.mainSystem.UIEvent -= new MainSystem.UIEventSink(mainSystem_UIEvent);
        }
        #endregion
    }
}
