using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using CommonLib.Control;
using LangLib;
using NiwLib.Control.Service;
using ServiceManagerApp;
using Xunit;

namespace ServiceManager.Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel. They share one running tool and the
    /// machine's services, so one test's start, stop or option change cannot overlap another's.
    /// </summary>
    [Collection("ServiceManager")]
    public class ServiceManagerTests
    {
        private const string LogManager = "NET-iware LogManager";

        private readonly ServiceManagerProgram m_tool;
        private readonly SystemControl m_texts = new SystemControl();

        public ServiceManagerTests(ServiceManagerFixture fixture)
        {
            m_tool = fixture.Program;
        }

        private string Label(string field)
        {
            string text = null;
            // The control is read inside Ui because the form's controls belong to the tool's UI
            // thread.
            m_tool.Ui(() => text = m_tool.Get<Label>(field).Text);
            return text;
        }

        private string State(string service)
        {
            // The expected label text comes from the same string table the tool uses, so the
            // comparison holds whatever the display language.
            return m_texts.GetText(Win32Service.IsRunningWin32Service(service) ? StringID.MAIN_RUNNING : StringID.MAIN_STOPPED);
        }

        private bool Enabled(string button)
        {
            bool enabled = false;
            m_tool.Ui(() => enabled = m_tool.Get<Button>(button).Enabled);
            return enabled;
        }

        /// <summary>
        /// The tab as the tool's timer keeps it (every 5 s while its window shows): waits within a
        /// bound for the tab to show the services' real state and the buttons to allow what can be done.
        /// </summary>
        private void AssertTabShowsRealState(bool running)
        {
            // Polls every 200 ms for up to 90 s. The tool's timer refreshes only every 5 s, and
            // services may take long to start or stop.
            var watch = Stopwatch.StartNew();
            while (watch.Elapsed < TimeSpan.FromSeconds(90) && !(Enabled("Tab1BtnStartService") == !running && Enabled("Tab1BtnStopService") == running
                   && Label("Tab1LblWatchdog2") == State(SystemControl.m_strWatchdogServiceName)
                   && Label("Tab1LblMaster2") == State(SystemControl.m_strMasterServiceName)
                   && Label("Tab1LblStorage2") == State(SystemControl.m_strStorageServiceName)))
                Thread.Sleep(200);
            // The conditions are asserted again after the wait, so a timeout names the one that
            // failed rather than only reporting the wait.
            Assert.Equal(!running, Enabled("Tab1BtnStartService"));
            Assert.Equal(running, Enabled("Tab1BtnStopService"));
            Assert.Equal(State(SystemControl.m_strWatchdogServiceName), Label("Tab1LblWatchdog2"));
            Assert.Equal(State(SystemControl.m_strMasterServiceName), Label("Tab1LblMaster2"));
            Assert.Equal(State(SystemControl.m_strStorageServiceName), Label("Tab1LblStorage2"));
        }

        [Fact]
        public void StartAndStop_StartAndStopTheServices_TabFollows()
        {
            // The properties window, as the user opens it: its timer keeps the tab up to date.
            m_tool.Click("SvcManMenuItem3_Click");
            try
            {
                // Stop is clicked in the inner finally, so the services are stopped again even
                // when an assertion after Start fails.
                m_tool.Click("Tab1BtnStartService_Click");
                try
                {
                    Assert.True(Win32Service.IsRunningWin32Service(LogManager), "Start did not start the log manager");
                    AssertTabShowsRealState(true);
                    // No key: the licence is never shown as activated, whatever runs.
                    Assert.Equal(m_texts.GetText(StringID.MAIN_DEACTIVATED), Label("Tab1LblLicensing2"));
                }
                finally
                {
                    m_tool.Click("Tab1BtnStopService_Click");
                }

                Assert.False(Win32Service.IsRunningWin32Service(LogManager), "Stop did not stop the log manager");
                AssertTabShowsRealState(false);
                Assert.Equal(m_texts.GetText(StringID.MAIN_STOPPED), Label("Tab1LblStorage2"));
            }
            finally
            {
                // The window is always hidden again, so the next test finds the tool as it was
                // before this one.
                m_tool.Click("BtnHide_Click");
            }
        }

        private void SetOptions(bool bService, bool bUpdate)
        {
            m_tool.Ui(() =>
            {
                m_tool.Get<CheckBox>("Tab2BtnAutoRunService").Checked = bService;
                m_tool.Get<CheckBox>("Tab2BtnAutoRunUpdate").Checked = bUpdate;
            });
            // The change handler runs once, after both boxes hold their new values.
            m_tool.Click("Tab2_CheckedChanged");
        }

        [Fact]
        public void Apply_AutoRunOptions_ReadBackAfterRestart()
        {
            ServiceProperties before = new SystemControl().GetProperties();
            try
            {
                // Both options are flipped from what is stored, so the check proves a write
                // happened whatever the machine started with.
                SetOptions(!before.m_bAutoRunService, !before.m_bAutoRunUpdate);
                m_tool.Click("BtnApply_Click");

                // A restart of the tool: a new form shows what its new SystemControl reads.
                bool bService = before.m_bAutoRunService, bUpdate = before.m_bAutoRunUpdate;
                m_tool.Ui(() =>
                {
                    // A fresh form stands for a restart. It and ResetUIStatus read the stored
                    // settings, not the open window's boxes.
                    using (var restarted = new PropertiesForm())
                    {
                        ServiceManagerProgram.Invoke(restarted, "ResetUIStatus");
                        // The check boxes are private fields of the form, so they are read by
                        // reflection.
                        bService = ((CheckBox)typeof(PropertiesForm).GetField("Tab2BtnAutoRunService", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(restarted)).Checked;
                        bUpdate = ((CheckBox)typeof(PropertiesForm).GetField("Tab2BtnAutoRunUpdate", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(restarted)).Checked;
                    }
                });
                Assert.Equal(!before.m_bAutoRunService, bService);
                Assert.Equal(!before.m_bAutoRunUpdate, bUpdate);
            }
            finally
            {
                // The original options are set and applied again even when an assertion fails, so
                // other tests see the machine's settings.
                SetOptions(before.m_bAutoRunService, before.m_bAutoRunUpdate);
                m_tool.Click("BtnApply_Click");
            }
        }

        [Fact]
        public void Settings_NotApplied_AreNotKept()
        {
            ServiceProperties before = new SystemControl().GetProperties();
            SetOptions(!before.m_bAutoRunService, !before.m_bAutoRunUpdate);
            try
            {
                // A new SystemControl reads what is stored. Without Apply it must still match the
                // values read before.
                ServiceProperties after = new SystemControl().GetProperties();
                Assert.Equal(before.m_bAutoRunService, after.m_bAutoRunService);
                Assert.Equal(before.m_bAutoRunUpdate, after.m_bAutoRunUpdate);
            }
            finally
            {
                // Only the window's boxes changed, so setting them back is enough; nothing was
                // written.
                SetOptions(before.m_bAutoRunService, before.m_bAutoRunUpdate);
            }
        }

        [Fact]
        public void ProductKeyTab_NoKey_ListsNoneAndRemoveIsRefused()
        {
            int keys = -1;
            m_tool.Ui(() => keys = m_tool.Get<ListView>("Tab3lvProductKey").Items.Count);
            Assert.Equal(0, keys);

            // No dialog at all is expected: with an empty key list, Remove is refused silently.
            Assert.Empty(m_tool.ClickCancellingDialogs("Tab3btnRemove_Click"));
        }

        [Fact]
        public void Remove_WithoutDongle_AsksForItAndOpensNoKeyDialog()
        {
            // The properties window on the Product Key tab, as if an additional key were listed and
            // selected: the dongle check comes first, and with no dongle the user is asked for it
            // until they cancel.
            m_tool.Click("SvcManMenuItem3_Click");
            m_tool.Ui(() =>
            {
                // Index 2 is the third tab.
                m_tool.Get<TabControl>("PropertyTabCtrl1").SelectedIndex = 2;
                ListView list = m_tool.Get<ListView>("Tab3lvProductKey");
                list.Items.Add(new ListViewItem(DongleKeyType.MasterKey));
                list.Items.Add(new ListViewItem(DongleKeyType.AdditionalKey));
                // Index 1 is the additional key; the master key at index 0 stays unselected.
                list.Items[1].Selected = true;
            });
            try
            {
                var dialogs = m_tool.ClickCancellingDialogs("Tab3btnRemove_Click");
                Assert.Equal(new[] { "MessageBoxForm:" + m_texts.GetText(StringID.MsgUSBDisconnected) }, dialogs);
            }
            finally
            {
                // The list is rebuilt from the real keys, so the two added items do not remain for
                // the test that expects an empty list.
                m_tool.Ui(() => ServiceManagerProgram.Invoke(m_tool.Form, "ShowKeyList"));
                m_tool.Click("BtnHide_Click");
            }
        }

        [Fact]
        public void SwVersionTab_ShowsModelAndVersion()
        {
            Assert.Equal(ServiceManagerFixture.Model, Label("Tab4LblModel2"));
            Assert.Equal(NVRUtil.GetVersion(), Label("Tab4LblVersion2"));
        }
    }
}
