using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NiwLib.NiwInfo;
using SyvaVik;
using Xunit;

namespace Updater.Tests
{
    /// <summary>
    /// Shared by the updater tests: a private X display (its own Xvfb on a free display number,
    /// DISPLAY set before WinForms starts), and the install tree's settings file kept as it was.
    /// </summary>
    public sealed class UpdaterFixture : IDisposable
    {
        private readonly Process m_xvfb;
        private readonly string m_szIni;

        public UpdaterFixture()
        {
            // -displayfd: Xvfb picks a free display and prints its number once it accepts clients.
            m_xvfb = Process.Start(new ProcessStartInfo("Xvfb", "-displayfd 1 -screen 0 1024x768x24 -nolisten tcp")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            });
            m_xvfb.ErrorDataReceived += (s, e) => { };
            m_xvfb.BeginErrorReadLine();
            Environment.SetEnvironmentVariable("DISPLAY", ":" + m_xvfb.StandardOutput.ReadLine().Trim());

            m_szIni = File.ReadAllText(NiwInfoManager.IniPath);
        }

        public void Dispose()
        {
            File.WriteAllText(NiwInfoManager.IniPath, m_szIni);
            try { m_xvfb.Kill(); } catch { }
        }
    }

    /// <summary>
    /// The updater as Program.Main runs it (Application.Run of FormSyvaVik on an STA thread).
    /// There is no window manager on the test display, so nothing activates the form: the test
    /// raises the form's activation once it is shown, as the desktop would.
    /// </summary>
    sealed class UpdaterProgram
    {
        public FormSyvaVik Form;
        private readonly ManualResetEvent m_shown = new ManualResetEvent(false);
        public readonly ManualResetEvent Closed = new ManualResetEvent(false);

        public UpdaterProgram()
        {
            var thread = new Thread(() =>
            {
                Form = new FormSyvaVik();
                Form.Shown += (s, e) =>
                {
                    typeof(Form).GetMethod("OnActivated", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, new object[] { EventArgs.Empty });
                    m_shown.Set();
                };
                Application.Run(Form);
                Closed.Set();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            Assert.True(m_shown.WaitOne(60000), "the updater form did not come up");
        }

        /// <summary>Runs a step on the form's thread.</summary>
        public void Ui(Action step)
        {
            Form.Invoke(new MethodInvoker(step));
        }

        /// <summary>Closes the form (it refuses while an update runs, so this asks again).</summary>
        public void Close()
        {
            for (int i = 0; i < 600 && !Closed.WaitOne(0); i++)
            {
                try { Ui(() => Form.Close()); } catch (Exception) { }
                Closed.WaitOne(100);
            }
            Assert.True(Closed.WaitOne(0), "the updater did not close");
        }

        public static void WaitFor(Func<bool> done, string what)
        {
            for (int i = 0; i < 600 && !done(); i++)
            {
                Thread.Sleep(100);
            }
            Assert.True(done(), what);
        }
    }
}
