using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using CommonLib.Control;
using NiwLib.NiwInfo;
using SyvaVik;
using UpdateCommon;
using Xunit;

namespace Updater.Tests
{
    /// <summary>
    /// The update manager (033 SyvaVik with 042 UpdateCommon) against a test update server on
    /// 127.0.0.1. Needs MONO_IOMAP=all (as .ci/test sets): the updater writes Windows paths.
    /// </summary>
    public class UpdaterTests : IClassFixture<UpdaterFixture>, IDisposable
    {
        // The update folder: Windows/<Layer2>/<Layer3>/<Layer4>/<Layer5>/ as the settings below name it.
        private const string Folder = "/Windows/NVR/STD/ENG/KR/";
        /// <summary>
        /// Used as the running version in the history lines, so a line naming it counts as what is
        /// already installed.
        /// </summary>
        private static readonly string Current = NVRUtil.GetVersion().Substring(10);
        /// <summary>
        /// A separate folder per test instance, removed in Dispose. The trailing "/" lets file
        /// names be appended directly.
        /// </summary>
        private readonly string m_szDownload = Path.Combine(Path.GetTempPath(), "UpdaterTests." + Guid.NewGuid().ToString("N")) + "/";

        public UpdaterTests(UpdaterFixture display)
        {
        }

        public void Dispose()
        {
            // Deletion errors are ignored, e.g. when a file is still held open.
            try { Directory.Delete(m_szDownload, true); } catch { }
        }

        private void Settings(int nPort, string szAutoCheck)
        {
            // The port is set in ClassDefine, not written to the ini.
            ClassDefine.HTTP_SERVER_PORT_NO = nPort;
            // Every key is written, including the empty ones, so state left in the shared ini by
            // an earlier test cannot leak in.
            var values = new Dictionary<string, string>
            {
                { "ServerType", "FTP" }, { "ServerIP", "127.0.0.1" }, { "DownloadFolder", m_szDownload },
                { "Layer2", "NVR" }, { "Layer3", "STD" }, { "Layer4", "ENG" }, { "Layer5", "KR" },
                { "AutoCheck", szAutoCheck }, { "CheckCycle", "0" }, { "CheckValue1", "" }, { "CheckValue2", "" },
                { "LastCheckCycle", "" }, { "DownloadVersion", "" }, { "LastReleaseNote", "" },
            };
            foreach (var v in values)
            {
                NiwInfoManager.IniWriteValue(NiwInfoManager.UpdateSession, v.Key, v.Value);
            }
        }

        private static string Ini(string szKey)
        {
            return NiwInfoManager.IniReadValue(NiwInfoManager.UpdateSession, szKey);
        }

        /// <summary>The updater's own log (update_log_yyyyMMdd.txt under the download folder).</summary>
        private string Log()
        {
            if (!Directory.Exists(m_szDownload)) return "";
            // Log files may sit in subfolders and are concatenated. The result is empty before the
            // folder exists.
            return string.Concat(Directory.GetFiles(m_szDownload, "*update_log_*", SearchOption.AllDirectories).Select(File.ReadAllText));
        }

        private static byte[] History(params string[] lines)
        {
            // CRLF after every line, the last one included.
            return Encoding.ASCII.GetBytes(string.Join("\r\n", lines) + "\r\n");
        }

        private byte[] RunNewerVersion(UpdateServer server, byte[] setup, List<string> answered)
        {
            Settings(server.Port, "Y");
            var program = new UpdaterProgram();
            // Answers yes to each question the update asks, until the updater closes itself.
            UpdaterProgram.WaitFor(() =>
            {
                try
                {
                    program.Ui(() =>
                    {
                        foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                        {
                            // FormDownload is skipped because it is the progress window, not a
                            // question. A form whose DialogResult is already set is not recorded
                            // again while it closes.
                            if (f.Modal && !(f is FormDownload) && f.DialogResult == DialogResult.None)
                            {
                                answered.Add(f.Text);
                                f.DialogResult = DialogResult.Yes;
                            }
                        }
                    });
                }
                catch (Exception) { }
                // WaitOne(0) checks without blocking.
                return program.Closed.WaitOne(0);
            }, "the updater did not close after starting the installer");

            UpdaterProgram.WaitFor(() => File.Exists(m_szDownload + "installed.txt"), "the installer was not started");
            return File.ReadAllBytes(m_szDownload + "NiwSetup.exe");
        }

        private static Dictionary<string, byte[]> NewerFiles(byte[] setup)
        {
            return new Dictionary<string, byte[]>
            {
                { "UpgradeHistory.info", History(Current + ",20240101,120000,N,N,,", "9.0.0.0,20240102,030405,Y,N,NiwSetup.exe,ReleaseNote.txt") },
                { "ReleaseNote.txt", Encoding.ASCII.GetBytes("9.0.0.0 release note") },
                { "NiwSetup.exe", setup },
            };
        }

        private static byte[] Installer()
        {
            return File.ReadAllBytes(Path.Combine(NiwInfoManager.Path, "Bin", "Service", "UpdaterTestSetup.exe"));
        }

        [Fact]
        public void NewerVersionStopsTheToolDownloadsNoteAndInstallerAndStartsIt()
        {
            byte[] setup = Installer();
            var answered = new List<string>();
            // The service manager tool runs, as the README starts it: the updater stops it before the installer.
            var tool = Process.Start(new ProcessStartInfo("mono", Path.Combine(NiwInfoManager.Path, "Bin", "Service", "NiwServiceManagerApp.exe")) { UseShellExecute = false });
            try
            {
                using (var server = new UpdateServer(Folder, NewerFiles(setup)))
                {
                    byte[] downloaded = RunNewerVersion(server, setup, answered);
                    Assert.Equal("installed", File.ReadAllText(m_szDownload + "installed.txt"));

                    Assert.Equal(setup, downloaded);
                    Assert.Equal("9.0.0.0 release note", File.ReadAllText(m_szDownload + "ReleaseNote.txt"));
                    Assert.Contains(ClassDefine.GetMessage(53), answered);   // install this version?
                    Assert.Contains(ClassDefine.GetMessage(97), answered);   // stop the programs?
                    Assert.Equal("9.0.0.0", Ini("DownloadVersion"));
                    Assert.EndsWith("ReleaseNote.txt", Ini("LastReleaseNote"));
                }
            }
            finally
            {
                if (!tool.HasExited) tool.Kill();
            }
        }

        [Fact]
        public void PartlyDownloadedInstallerIsResumed()
        {
            byte[] setup = Installer();
            Directory.CreateDirectory(m_szDownload);
            // Half the installer is already present, so the download must resume. For a 4000-byte
            // installer the request carries "bytes=2000-".
            File.WriteAllBytes(m_szDownload + "NiwSetup.exe", setup.Take(setup.Length / 2).ToArray());
            using (var server = new UpdateServer(Folder, NewerFiles(setup)))
            {
                byte[] downloaded = RunNewerVersion(server, setup, new List<string>());

                Assert.Equal(setup, downloaded);
                Assert.Contains(Folder + "NiwSetup.exe bytes=" + (setup.Length / 2) + "-", server.Requests);
            }
        }

        [Fact]
        public void SameVersionReportsNothingNew()
        {
            // The history names only the running version, so no installer may be requested.
            var files = new Dictionary<string, byte[]> { { "UpgradeHistory.info", History(Current + ",20240101,120000,Y,N,NiwSetup.exe,") } };
            using (var server = new UpdateServer(Folder, files))
            {
                Settings(server.Port, "Y");
                var program = new UpdaterProgram();
                UpdaterProgram.WaitFor(() => Log().Contains(ClassDefine.GetMessage(88)), "no 'no update' line in the log");
                program.Close();

                Assert.Contains(Folder + "UpgradeHistory.info", server.Requests);
                Assert.DoesNotContain(server.Requests, r => r.Contains("NiwSetup.exe"));
                Assert.False(File.Exists(m_szDownload + "NiwSetup.exe"));
            }
        }

        [Fact]
        public void UnreachableServerIsLogged()
        {
            // Nothing listens on this port, so the connection check fails and message 21 is
            // logged.
            Settings(UpdateServer.FreePort(), "Y");
            var program = new UpdaterProgram();
            UpdaterProgram.WaitFor(() => Log().Contains(ClassDefine.GetMessage(21)), "no 'cannot connect' line in the log");
            program.Close();

            Assert.Contains("Server [127.0.0.1] Connect Checking...", Log());
        }

        [Fact]
        public void ScheduleSavedInSetupDrivesTheNextCheck()
        {
            var files = new Dictionary<string, byte[]> { { "UpgradeHistory.info", History(Current + ",20240101,120000,Y,N,NiwSetup.exe,") } };
            using (var server = new UpdateServer(Folder, files))
            {
                // AutoCheck "N" means no check at startup. The fCheckedBefore assertion proves
                // this.
                Settings(server.Port, "N");
                var program = new UpdaterProgram();
                // The daily check fires in the saved minute: keep clear of a minute's end.
                while (DateTime.Now.Second >= 50) Thread.Sleep(500);

                // MenuItemSetup is private and is read by reflection. BeginInvoke keeps the dialog
                // from blocking the test thread.
                var menuSetup = (ToolStripMenuItem)typeof(FormSyvaVik).GetField("MenuItemSetup", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(program.Form);
                program.Form.BeginInvoke(new MethodInvoker(menuSetup.PerformClick));
                FormBribeNexSetup setup = null;
                UpdaterProgram.WaitFor(() => { program.Ui(() => setup = Application.OpenForms.OfType<FormBribeNexSetup>().FirstOrDefault(f => f.Visible)); return setup != null; }, "the setup dialog did not open");

                string szSaved = null;
                bool fCheckedBefore = true;
                program.Ui(() =>
                {
                    fCheckedBefore = server.Requests.Contains("/");
                    setup.checkBoxUse.Checked = true;
                    setup.radioButtonCycle1.Checked = true;
                    setup.dateTimeValue.Value = DateTime.Now;
                    // yyyyMMddHHmmss. Substring(8) is HHmmss, e.g. "140530", and Substring(0, 12)
                    // runs up to the minute.
                    szSaved = setup.dateTimeValue.Value.ToString("yyyyMMddHHmmss");
                    setup.ButtonSave.PerformClick();
                });
                Assert.False(fCheckedBefore);

                UpdaterProgram.WaitFor(() => Log().Contains(ClassDefine.GetMessage(88)), "the scheduled check did not run");
                program.Close();

                Assert.Equal("Y", Ini("AutoCheck"));
                // radioButtonCycle1 is stored as CheckCycle "1".
                Assert.Equal("1", Ini("CheckCycle"));
                Assert.Equal(szSaved.Substring(8), Ini("CheckValue2"));
                Assert.StartsWith(szSaved.Substring(0, 12), Ini("LastCheckCycle"));
                Assert.Contains("/", server.Requests);
            }
        }
    }
}
