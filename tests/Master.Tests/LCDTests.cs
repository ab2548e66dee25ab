using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using CommonLib;
using CommonLib.Control;
using CommonLib.Units;
using DllDBMan;
using DllLCDMan;
using DllMstrRemoteMan;
using NiwLib.NiwInfo;
using Tests.Shared;
using Xunit;

namespace Master.Tests
{
    public class LCDTests
    {
        private static byte[] Key(KEYCODE key)
        {
            return new byte[] { 0xD0, 0x00, 0x04, (byte)key, 0x01, 0x00, 0x00, 0xFF, 0xDF, 0x00 };
        }

        private enum KEYCODE { TOP = 1, RIGHT = 2, ENTER = 3, LEFT = 4, BOTTOM = 5, ESC = 6 }

        /// <summary>
        /// Keys that write text into a blank edit line whose characters TOP steps through in the
        /// order chars gives (an address line's by default; a DDNS line's start with the blank).
        /// </summary>
        private static IEnumerable<KEYCODE> Type(string text, string chars = "0123456789. ")
        {
            foreach (char c in text)
            {
                int steps = (chars.IndexOf(c) - chars.IndexOf(' ') + chars.Length) % chars.Length;
                for (int i = 0; i < steps; i++) yield return KEYCODE.TOP;
                yield return KEYCODE.RIGHT;
            }
        }

        private static string LocalStorageIP()
        {
            RequestObj res = MasterRun.SysRequest(REQ_TYPE.GET_CHANNEL_INFO, null);
            return ((NetworkInfo)res.m_lstData[0]).m_lstNicInfo[0].m_strIPAddress;
        }

        private static bool WaitForText(Pty panel, string text, int nCount)
        {
            return MasterRun.WaitFor(() => CountOf(Encoding.ASCII.GetString(panel.Received), text) >= nCount);
        }

        private static int CountOf(string s, string text)
        {
            int n = 0;
            for (int i = s.IndexOf(text); i >= 0; i = s.IndexOf(text, i + 1)) n++;
            return n;
        }

        /// <summary>
        /// The master with LCDPort set opens the panel. Its keys walk Menu > Network Setup > IP
        /// Setting, change the last digit of the IP address, type a subnet mask and save: the
        /// master's IP setting (the local storage's first NIC) reads back changed, in the object
        /// list and the DB, and the panel says "Settings Saved". An address that is none is refused
        /// and the panel says so. With the storage program running, DDNS Setting takes a host name
        /// and a password typed and saved: both reach the storage's DB.
        /// </summary>
        [Fact]
        public void KeysOnTheSerialLineChangeTheIPSetting()
        {
            // The stand-in serial line is a pseudo-terminal; Mono opens it only with the
            // stubs/ptyserial library preloaded, so the test runs itself again in such a process.
            string preload = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "libptyserial.so");
            if (Environment.GetEnvironmentVariable("LD_PRELOAD") != preload)
            {
                ProcessStartInfo psi = new ProcessStartInfo("mono", string.Format("\"{0}\" \"{1}\" -method {2}.{3}",
                    Environment.GetCommandLineArgs()[0], typeof(LCDTests).Assembly.Location, typeof(LCDTests).FullName, nameof(KeysOnTheSerialLineChangeTheIPSetting)));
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

            using (Pty panel = new Pty())
            {
                NiwInfoManager.IniWriteValue(NiwInfoManager.CommonSession, "LCDPort", panel.SlavePath);
                // A pseudo-terminal has no modem lines: with RTS handshaking Mono's SerialPort
                // leaves the RTS line alone when it opens the port.
                LCDMan.m_serialPort.Handshake = System.IO.Ports.Handshake.RequestToSend;
                try
                {
                    using (MasterRun master = new MasterRun())
                    {
                        Assert.True(WaitForText(panel, "Front Panel", 1));
                        Assert.Equal("127.0.0.1", LocalStorageIP());

                        List<KEYCODE> keys = new List<KEYCODE> { KEYCODE.ENTER, KEYCODE.ENTER, KEYCODE.ENTER };
                        keys.AddRange(Enumerable.Repeat(KEYCODE.RIGHT, 8));      // to the last digit of 127.0.0.1
                        keys.Add(KEYCODE.TOP);                                    // 1 -> 2
                        keys.Add(KEYCODE.ENTER);                                  // subnet mask (blank)
                        keys.AddRange(Type("255.0.0.0"));
                        keys.AddRange(Enumerable.Repeat(KEYCODE.ENTER, 4));      // gateway, DNS, save?, save
                        foreach (KEYCODE key in keys) panel.Write(Key(key));

                        Assert.True(WaitForText(panel, "Settings Saved", 1), Encoding.ASCII.GetString(panel.Received));
                        Assert.Equal("127.0.0.2", LocalStorageIP());
                        RequestDBObj sel = new RequestDBObj { m_nQryMode = QUERY_MODE.QM_SELECT_STORAGE_SERVER_LIST };
                        DBManager.GetInstance().Request(sel);
                        Assert.Equal("127.0.0.2", sel.m_lstData.OfType<StorageServer>().First(s => s.m_nUID == DEF_NETWORK.LOCAL_STORAGE_UID).m_NetworkInfo.m_lstNicInfo[0].m_strIPAddress);

                        // Back to the main menu and into IP Setting again; the last digit 2 becomes
                        // '.', which makes no address.
                        keys = new List<KEYCODE> { KEYCODE.ESC, KEYCODE.ENTER, KEYCODE.ENTER };
                        keys.AddRange(Enumerable.Repeat(KEYCODE.RIGHT, 8));
                        keys.AddRange(Enumerable.Repeat(KEYCODE.BOTTOM, 4));     // 2 -> 1 -> 0 -> ' ' -> '.'
                        keys.AddRange(Enumerable.Repeat(KEYCODE.ENTER, 5));
                        foreach (KEYCODE key in keys) panel.Write(Key(key));

                        Assert.True(WaitForText(panel, "Change Refused", 1), Encoding.ASCII.GetString(panel.Received));
                        Assert.Equal(1, CountOf(Encoding.ASCII.GetString(panel.Received), "Settings Saved"));
                        Assert.Equal("127.0.0.2", LocalStorageIP());

                        // The storage knows the machine's network cards from the list the watchdog (034)
                        // writes; a DDNS setting in use is refused while it knows none.
                        bool bNicList = !File.Exists(NiwInfoManager.NICInfoPath);
                        if (bNicList)
                            File.WriteAllLines(NiwInfoManager.NICInfoPath, new[] { "0|02:00:00:00:00:01|eth0|127.0.0.1|255.0.0.0|0.0.0.0" });
                        try
                        {
                            using (StorageRun storage = new StorageRun())
                            {
                                Assert.True(MasterRun.WaitFor(() => MstrRemoteMan.GetInstance().GetSession(DEF_NETWORK.LOCAL_STORAGE_UID)?.bLogin == true));
                                string ddnsChars = " abcdefghijklmnopqrstuvwxyz0123456789.-_";
                                keys = new List<KEYCODE> { KEYCODE.BOTTOM, KEYCODE.ENTER };   // network menu: DDNS Setting
                                keys.AddRange(Type("pnl.dyn.net", ddnsChars));
                                keys.Add(KEYCODE.ENTER);                                      // password (blank)
                                keys.AddRange(Type("pw42", ddnsChars));
                                keys.AddRange(Enumerable.Repeat(KEYCODE.ENTER, 2));          // save?, save
                                foreach (KEYCODE key in keys) panel.Write(Key(key));

                                Assert.True(WaitForText(panel, "Settings Saved", 2), Encoding.ASCII.GetString(panel.Received));
                                string uid = DEF_NETWORK.LOCAL_STORAGE_UID.ToString();
                                Assert.True(StorageRun.WaitFor(() => StorageRun.Db("SELECT DDNSHostName FROM StorageServer WHERE UID = " + uid) == "pnl.dyn.net"
                                    && StorageRun.Db("SELECT DDNSPwd FROM StorageServer WHERE UID = " + uid) == "pw42"), "DDNS setting not in the storage's DB");
                            }
                        }
                        finally
                        {
                            if (bNicList)
                                File.Delete(NiwInfoManager.NICInfoPath);
                        }
                    }
                }
                finally
                {
                    NiwInfoManager.IniWriteValue(NiwInfoManager.CommonSession, "LCDPort", "");
                }
            }
        }
    }
}
