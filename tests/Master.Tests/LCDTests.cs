using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using CommonLib;
using CommonLib.Control;
using CommonLib.IManager;
using DllLCDMan;
using NiwLib.NiwInfo;
using Xunit;

namespace Master.Tests
{
    public class LCDTests
    {
        /// <summary>
        /// The system manager's end of the LCD manager's input, as MstrSysManager accepts it: it
        /// answers the panel's requests and keeps them.
        /// </summary>
        private sealed class SysSink : IManInputSink
        {
            public readonly List<RequestObj> Requests = new List<RequestObj>();

            public override int Request(RequestObj req)
            {
                lock (Requests) Requests.Add(req);
                switch (req.m_nCommand)
                {
                    case REQ_TYPE.GET_SYS_INIT_INFO:
                        req.m_nParam = 2;
                        break;
                    case REQ_TYPE.GET_CHANNEL_INFO:
                        NetworkInfo info = new NetworkInfo { m_lstNicInfo = new List<NicInfo>() };
                        info.m_lstNicInfo.Add(new NicInfo { m_strMACAddress = "02:00:00:00:00:01", m_strIPAddress = "10.0.0.1", m_strSubnetMask = "255.255.255.0", m_strGateway = "10.0.0.254", m_strFirstDNS = "10.0.0.53" });
                        req.m_lstData.Add(info);
                        break;
                }
                return 0;
            }

            public RequestObj Find(REQ_TYPE command)
            {
                lock (Requests) return Requests.Find(r => r.m_nCommand == command);
            }
        }

        private static byte[] Key(KEYCODE key)
        {
            return new byte[] { 0xD0, 0x00, 0x04, (byte)key, 0x01, 0x00, 0x00, 0xFF, 0xDF, 0x00 };
        }

        private enum KEYCODE { TOP = 1, RIGHT = 2, ENTER = 3, LEFT = 4, BOTTOM = 5, ESC = 6 }

        /// <summary>
        /// Keys from the panel walk Menu > Network Setup > IP Setting, change the last digit of
        /// the IP address, confirm subnet, gateway and DNS as they are, and save: the system
        /// manager receives the changed network settings.
        /// </summary>
        [Fact]
        public void KeysOnTheSerialLineChangeTheIPAddress()
        {
            // The stand-in serial line is a pseudo-terminal; Mono opens it only with the
            // stubs/ptyserial library preloaded, so the test runs itself again in such a process.
            string preload = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "libptyserial.so");
            if (Environment.GetEnvironmentVariable("LD_PRELOAD") != preload)
            {
                ProcessStartInfo psi = new ProcessStartInfo("mono", string.Format("\"{0}\" \"{1}\" -method {2}.{3}",
                    Environment.GetCommandLineArgs()[0], typeof(LCDTests).Assembly.Location, typeof(LCDTests).FullName, nameof(KeysOnTheSerialLineChangeTheIPAddress)));
                psi.UseShellExecute = false;
                psi.RedirectStandardOutput = true;
                psi.EnvironmentVariables["LD_PRELOAD"] = preload;
                using (Process run = Process.Start(psi))
                {
                    string output = run.StandardOutput.ReadToEnd();
                    run.WaitForExit();
                    Assert.True(output.Contains("Total: 1, Errors: 0, Failed: 0"), output);
                }
                return;
            }

            SysSink sys = new SysSink();
            sys.AcceptInput(LCDMan.GetInstance().GetInput(MAN_TYPE.SYSTEM));
            using (Pty panel = new Pty())
            {
                NiwInfoManager.IniWriteValue(NiwInfoManager.CommonSession, "LCDPort", panel.SlavePath);
                // A pseudo-terminal has no modem lines: with RTS handshaking Mono's SerialPort
                // leaves the RTS line alone when it opens the port.
                LCDMan.m_serialPort.Handshake = System.IO.Ports.Handshake.RequestToSend;
                try
                {
                    LCDMan.GetInstance().StartService();
                    Assert.NotNull(sys.Find(REQ_TYPE.GET_SYS_INIT_INFO));

                    List<KEYCODE> keys = new List<KEYCODE> { KEYCODE.ENTER, KEYCODE.ENTER, KEYCODE.ENTER };
                    for (int i = 0; i < 7; i++) keys.Add(KEYCODE.RIGHT);   // to the last digit of 10.0.0.1
                    keys.Add(KEYCODE.TOP);                                   // 1 -> 2
                    keys.AddRange(new[] { KEYCODE.ENTER, KEYCODE.ENTER, KEYCODE.ENTER, KEYCODE.ENTER, KEYCODE.ENTER });
                    foreach (KEYCODE key in keys) panel.Write(Key(key));

                    RequestObj post = null;
                    for (int i = 0; i < 100 && post == null; i++)
                    {
                        Thread.Sleep(100);
                        post = sys.Find(REQ_TYPE.POST_CHANNEL_INFO);
                    }
                    Assert.NotNull(post);
                    NicInfo nic = ((NetworkInfo)post.m_lstData[0]).m_lstNicInfo[0];
                    Assert.Equal("10.0.0.2", nic.m_strIPAddress);
                    Assert.Equal("255.255.255.0", nic.m_strSubnetMask);
                    Assert.Equal("10.0.0.254", nic.m_strGateway);
                    Assert.Equal("10.0.0.53", nic.m_strFirstDNS);
                    Assert.Equal("02:00:00:00:00:01", nic.m_strMACAddress);

                    for (int i = 0; i < 50 && !Encoding.ASCII.GetString(panel.Received).Contains("Settings Saved"); i++) Thread.Sleep(100);
                    Assert.Contains("Settings Saved", Encoding.ASCII.GetString(panel.Received));
                }
                finally
                {
                    LCDMan.GetInstance().StopService();
                    NiwInfoManager.IniWriteValue(NiwInfoManager.CommonSession, "LCDPort", "");
                }
            }
        }
    }
}
