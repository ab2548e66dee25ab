using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NiwLib.NiwInfo;
using ServiceManagerApp;
using Xunit;

namespace ServiceManager.Tests
{
    /// <summary>
    /// Shared by the service manager tests: a private X display (its own Xvfb on a free display
    /// number, DISPLAY set before WinForms starts), the install tree's settings file kept as it was
    /// (the model name set for the test), and the tool running as Program.Main runs it.
    /// </summary>
    public sealed class ServiceManagerFixture : IDisposable
    {
        public const string Model = "SNS-SF016";

        private readonly Process m_xvfb;
        public readonly string Ini;
        public readonly ServiceManagerProgram Program;

        public ServiceManagerFixture()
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

            Ini = File.ReadAllText(NiwInfoManager.IniPath);
            NiwInfoManager.IniWriteValue(NiwInfoManager.CommonSession, "Model", Model);

            Program = new ServiceManagerProgram();
        }

        public void Dispose()
        {
            Program.Close();
            File.WriteAllText(NiwInfoManager.IniPath, Ini);
            try { m_xvfb.Kill(); } catch { }
        }
    }

    /// <summary>
    /// The tool as Program.Main runs it (Application.Run of PropertiesForm on an STA thread); the
    /// form hides itself when first shown. Steps run on the form's thread.
    /// </summary>
    public sealed class ServiceManagerProgram
    {
        public PropertiesForm Form;
        private readonly ManualResetEvent m_shown = new ManualResetEvent(false);
        private readonly ManualResetEvent m_closed = new ManualResetEvent(false);

        public ServiceManagerProgram()
        {
            var thread = new Thread(() =>
            {
                Form = new PropertiesForm();
                Form.Shown += (s, e) => m_shown.Set();
                Application.Run(Form);
                m_closed.Set();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            Assert.True(m_shown.WaitOne(60000), "the service manager did not come up");
        }

        public void Ui(Action step)
        {
            Form.Invoke(new MethodInvoker(step));
        }

        /// <summary>Runs one of the form's own handlers on its thread, as a click does.</summary>
        public void Click(string handler)
        {
            Ui(() => Invoke(Form, handler, null, EventArgs.Empty));
        }

        public static object Invoke(Form form, string method, params object[] args)
        {
            return typeof(PropertiesForm).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args);
        }

        public T Get<T>(string field)
        {
            return (T)typeof(PropertiesForm).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
        }

        /// <summary>
        /// Runs a handler while answering every dialog it opens with Cancel, as a user would; returns
        /// each dialog as "type:text".
        /// </summary>
        public List<string> ClickCancellingDialogs(string handler)
        {
            var dialogs = new List<string>();
            Ui(() =>
            {
                var timer = new System.Windows.Forms.Timer { Interval = 100 };
                timer.Tick += (s, e) =>
                {
                    foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f != Form && f.Visible).ToArray())
                    {
                        var text = dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        dialogs.Add(dialog.GetType().Name + ":" + (text != null ? text.GetValue(dialog) : dialog.Text));
                        dialog.DialogResult = DialogResult.Cancel;
                    }
                };
                timer.Start();
                try { Invoke(Form, handler, null, EventArgs.Empty); }
                finally { timer.Stop(); timer.Dispose(); }
            });
            return dialogs;
        }

        public void Close()
        {
            try { Click("SvcManMenuItem6_Click"); } catch (Exception) { }
            m_closed.WaitOne(30000);
        }
    }

    [CollectionDefinition("ServiceManager")]
    public class ServiceManagerCollection : ICollectionFixture<ServiceManagerFixture> { }
}
