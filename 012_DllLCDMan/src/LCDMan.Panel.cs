using System;
using System.IO.Ports;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using CommonLib;
using CommonLib.Control;
using NiwLib.NiwInfo;

namespace DllLCDMan
{
    /// <summary>
    /// The front panel on the serial line: frames of the form D0 00 type ... FF DF 00. The panel
    /// sends keys as D0 00 04 key(1-6) pressed(1) 00 00 FF DF 00; LCDMan sends LCD commands
    /// (type 2, LCDFRONT.TYPE_LCD_CONTROL) and LED commands (type 1) as D0 00 type value 00 00 00
    /// FF DF 00, and text (type 3) as D0 00 03 length 00 00 00 text FF DF 00.
    /// </summary>
    public partial class LCDMan
    {
        private const int FRAME_LENGTH = 10;
        private static Thread m_readThread;
        private static IntPtr m_pVersion = IntPtr.Zero;

        /// <summary>
        /// Opens the panel's serial port (INI Common "LCDPort", else COM(port+1)), sets up the menu
        /// and reads keys on a thread until StopLCD removes the menu. -1 when the port cannot open.
        /// </summary>
        public static unsafe int StartLCD(int port)
        {
            string portName = NiwInfoManager.IniReadValue(NiwInfoManager.CommonSession, "LCDPort");
            if (portName == "")
            {
                portName = "COM" + (port + 1);
            }
            try
            {
                m_serialPort.PortName = portName;
                m_serialPort.ReadTimeout = 500;
                m_serialPort.Open();
            }
            catch (Exception e)
            {
                NVRUtil.OutputDebugString(string.Format("[BRINEMEX] StartLCD({0}) : {1}", portName, e.Message));
                return -1;
            }

            m_curNicInfo = new NicInfo();
            m_modifiedNicInfo = new NicInfo();
            m_modfiedDDNSInfo = new DDNSInfo();
            LCDMenu* menu = (LCDMenu*)NativeMethods.@new((uint)sizeof(LCDMenu));
            NativeMethods.SetDefaultMenu(menu);
            m_pLCDMenu = menu;
            WriteLCDDefault();

            m_readThread = new Thread(ReadSerial);
            m_readThread.IsBackground = true;
            m_readThread.Start();
            return 0;
        }

        /// <summary>Reads key frames and runs the menu on each key, until the menu is removed.</summary>
        private static unsafe void ReadSerial()
        {
            byte[] frame = new byte[FRAME_LENGTH];
            int count = 0;
            while (m_pLCDMenu != null)
            {
                int value;
                try
                {
                    value = m_serialPort.ReadByte();
                }
                catch (TimeoutException)
                {
                    continue;
                }
                catch (Exception e)
                {
                    NVRUtil.OutputDebugString("[BRINEMEX] ReadSerial : " + e.Message);
                    break;
                }
                if (value < 0 || (count == 0 && value != 0xD0))
                {
                    continue;
                }
                frame[count++] = (byte)value;
                if (count < FRAME_LENGTH)
                {
                    continue;
                }
                count = 0;
                try
                {
                    int key;
                    fixed (byte* buf = frame)
                    {
                        key = ParseSerialProtocol(buf);
                    }
                    if (key > 0 && m_lcdLock == 0 && m_pLCDMenu != null)
                    {
                        ProcessCurrentJob(key);
                    }
                }
                catch (Exception e)
                {
                    NVRUtil.OutputDebugString("[BRINEMEX] ReadSerial : " + e.Message);
                }
            }
            m_serialPort.Close();
        }

        private static int WriteSerial(byte[] frame)
        {
            try
            {
                if (!m_serialPort.IsOpen)
                {
                    return -1;
                }
                m_serialPort.Write(frame, 0, frame.Length);
                return 0;
            }
            catch (Exception e)
            {
                NVRUtil.OutputDebugString("[BRINEMEX] WriteSerial : " + e.Message);
                return -1;
            }
        }

        private static int WriteFrontValue(LCDFRONT type, int val)
        {
            return WriteSerial(new byte[] { 0xD0, 0x00, (byte)type, (byte)val, 0x00, 0x00, 0x00, 0xFF, 0xDF, 0x00 });
        }

        /// <summary>An LCD controller command (clear 0x01, home 0x02, second row 0xC0, cursor 0x0F, 0x10, 0x14).</summary>
        public static int WriteLCDControl(int cmd)
        {
            return WriteFrontValue(LCDFRONT.TYPE_LCD_CONTROL, cmd);
        }

        /// <summary>Writes a NUL-terminated text (at most 20 characters) at the cursor.</summary>
        public static unsafe int WriteLCDPannel(sbyte* text)
        {
            int len = Math.Min((int)NativeMethods.strlen(text), 20);
            byte[] frame = new byte[7 + len + 3];
            frame[0] = 0xD0;
            frame[2] = (byte)LCDFRONT.TYPE_LCD_PANNEL;
            frame[3] = (byte)len;
            Marshal.Copy(new IntPtr(text), frame, 7, len);
            frame[7 + len] = 0xFF;
            frame[8 + len] = 0xDF;
            return WriteSerial(frame);
        }

        /// <summary>Writes row 1 or 2 of the current menu screen, padded to 20 characters.</summary>
        public static unsafe int WriteLCDPannel(int row)
        {
            string text = NativeMethods.GetRowText(m_pLCDMenu, row);
            IntPtr p = Marshal.StringToHGlobalAnsi(text.PadRight(20).Substring(0, 20));
            try
            {
                return WriteLCDPannel((sbyte*)p.ToPointer());
            }
            finally
            {
                Marshal.FreeHGlobal(p);
            }
        }

        public static int WriteLEDOff(int val)
        {
            return WriteFrontValue(LCDFRONT.TYPE_LED, val);
        }

        public static int WriteLEDOn1(int val)
        {
            return WriteFrontValue(LCDFRONT.TYPE_LED, val + 16);
        }

        public static int WriteLEDOn2(int val)
        {
            return WriteFrontValue(LCDFRONT.TYPE_LED, val + 32);
        }

        /// <summary>Main menu: ENTER on an item without a submenu runs it.</summary>
        public static unsafe int ProcessDepth2()
        {
            if (m_pLCDMenu->m_nKey != (int)KEYINPUT.KEY_DOWN_ENTER)
            {
                return 0;
            }
            switch (m_pLCDMenu->m_bySelect[1])
            {
                case 1: ProcessFirmwareVersion(); break;
                case 2: FactoryReset(); break;
                case 3: ProcessSystemPowerReboot(0); break;
                case 4: ProcessSystemPowerReboot(1); break;
                case 5:
                    if (IsUSB() == 1)
                    {
                        SystemUpdate();
                    }
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Network menu: while browsing, a fresh change set is started and the current IP address
        /// is read into the edit line, so IP setting starts from it.
        /// </summary>
        public static unsafe int ProcessDepth3()
        {
            if (m_pLCDMenu->m_nEditMode == 0)
            {
                m_modifiedNicInfo = new NicInfo();
                GetPortInfo(3, 0);
            }
            return 0;
        }

        /// <summary>
        /// IP setting after a field is confirmed: depth 4-6 read the next field (subnet, gateway,
        /// DNS) into the edit line and edit it, 7 asks to save, 8 sends the change to the system
        /// manager, shows whether it was saved and returns to the network menu (the result stays
        /// on the panel until the next key).
        /// </summary>
        public static unsafe int ProcessIPSetting(int radix, byte select)
        {
            switch (radix)
            {
                case 4:
                case 5:
                case 6:
                    GetPortInfo(radix, 0);
                    m_pLCDMenu->m_nEditMode = 1;
                    break;
                case 8:
                    m_pLCDMenu->m_nDepth = 3;
                    return ProcessSaveResultTitle(SetPortInfo(0));
            }
            WriteLCDPannel();
            return 0;
        }

        /// <summary>
        /// DDNS setting: depth 4 starts a fresh change and edits the host name, 5 the password,
        /// 6 asks to save, 7 sends it to the system manager, shows the result (as IP setting does)
        /// and returns to the network menu.
        /// </summary>
        public static unsafe int ProcessDDNSSetting(int radix, byte select)
        {
            switch (radix)
            {
                case 4:
                case 5:
                    if (radix == 4)
                    {
                        m_modfiedDDNSInfo = new DDNSInfo();
                    }
                    GetDDNSInfo(radix, 0);
                    m_pLCDMenu->m_nEditMode = 2;
                    break;
                case 7:
                    m_pLCDMenu->m_nDepth = 3;
                    return ProcessSaveResultTitle(SetDDNSInfo(0));
            }
            WriteLCDPannel();
            return 0;
        }

        /// <summary>The version shown as firmware version: the running program's version.</summary>
        public static unsafe sbyte* GetLCDVersion()
        {
            if (m_pVersion == IntPtr.Zero)
            {
                Assembly program = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
                m_pVersion = Marshal.StringToHGlobalAnsi("Ver " + program.GetName().Version);
            }
            return (sbyte*)m_pVersion.ToPointer();
        }

        /// <summary>The result of a save (0 saved, else refused by the system manager).</summary>
        public static unsafe int ProcessSaveResultTitle(int ret)
        {
            IntPtr row1 = Marshal.StringToHGlobalAnsi((ret == 0 ? "Settings Saved" : "Not Saved").PadRight(20));
            IntPtr row2 = Marshal.StringToHGlobalAnsi((ret == 0 ? "" : "Change Refused").PadRight(20));
            try
            {
                WriteLCDPannel((sbyte*)row1.ToPointer(), (sbyte*)row2.ToPointer());
            }
            finally
            {
                Marshal.FreeHGlobal(row1);
                Marshal.FreeHGlobal(row2);
            }
            return 0;
        }

        /// <summary>Shows what is about to happen: 0 reboot, 1 shutdown.</summary>
        public static unsafe int ProcessSystemPowerRebootTitle(int reboot)
        {
            IntPtr p = Marshal.StringToHGlobalAnsi((reboot == 0 ? "System Reboot..." : "System Shutdown...").PadRight(20));
            try
            {
                WriteLCDControl(0x01);
                WriteLCDControl(0x02);
                WriteLCDPannel((sbyte*)p.ToPointer());
            }
            finally
            {
                Marshal.FreeHGlobal(p);
            }
            return 0;
        }
    }
}
