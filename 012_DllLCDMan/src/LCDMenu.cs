using System;
using System.Runtime.InteropServices;

namespace DllLCDMan
{
    /// <summary>
    /// State of the front-panel menu, laid out as LCDMan reads it by offset:
    /// +4..+7 the item chosen on menu levels 1..4, +8 the last key, +16 the menu depth ("radix"),
    /// +20 the edit mode (0 browsing, 1 editing a network address, 2 editing a DDNS text),
    /// +24 the cursor column in the edit line, +28 the previous column, +32 the cursor move of the
    /// last key (1 left, 2 right, 0 none), +36 the edit line (20 characters and a NUL).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct LCDMenu
    {
        public int m_nReserved;
        public fixed byte m_bySelect[4];
        public int m_nKey;
        public int m_nReserved2;
        public int m_nDepth;
        public int m_nEditMode;
        public int m_nCurPos;
        public int m_nPrevPos;
        public int m_nCursorMove;
        public fixed sbyte m_szEdit[21];
    }

    /// <summary>
    /// The menu engine of the front panel (the native part of the LCD manager) and the C runtime
    /// routines LCDMan calls on native memory.
    ///
    /// Menu: depth 1 the idle screen; depth 2 the main menu (level 2 item, +5): Network Setup,
    /// Firmware Version, Factory Reset, System Reboot, System Shutdown, System Update; depth 3 the
    /// network menu (level 3 item, +6): IP Setting, DDNS Setting. IP setting walks the fields
    /// IP (depth 3), subnet (4), gateway (5), DNS (6), asks to save (7) and saves (8); DDNS setting
    /// walks host name (4), password (5), asks to save (6) and saves (7); LCDMan shows the result
    /// of a save. ENTER goes in or on, ESC goes back, TOP/BOTTOM choose an item or change the
    /// character under the cursor, LEFT/RIGHT move the cursor in an edit line.
    /// </summary>
    internal static unsafe class NativeMethods
    {
        private const int KEY_TOP = 7, KEY_RIGHT = 8, KEY_ENTER = 9, KEY_LEFT = 10, KEY_BOTTOM = 11, KEY_ESC = 12;

        private static readonly string[] s_mainMenu = { "Network Setup", "Firmware Version", "Factory Reset", "System Reboot", "System Shutdown", "System Update" };
        private static readonly string[] s_networkMenu = { "IP Setting", "DDNS Setting" };
        private static readonly string[] s_ipTitle = { "IP Address", "Subnet Mask", "Gateway", "DNS Server" };
        private static readonly string[] s_ddnsTitle = { "Host Name", "Password" };
        private const string IP_CHARS = "0123456789. ";
        private const string TEXT_CHARS = " abcdefghijklmnopqrstuvwxyz0123456789.-_";

        public static void* @new(uint size)
        {
            return Marshal.AllocHGlobal((int)size).ToPointer();
        }

        public static void delete(void* p)
        {
            Marshal.FreeHGlobal(new IntPtr(p));
        }

        public static void* memcpy(void* dest, void* src, uint count)
        {
            Buffer.MemoryCopy(src, dest, count, count);
            return dest;
        }

        public static void* memset(void* dest, int value, uint count)
        {
            byte* p = (byte*)dest;
            for (uint i = 0; i < count; i++)
            {
                p[i] = (byte)value;
            }
            return dest;
        }

        public static uint strlen(sbyte* s)
        {
            uint n = 0;
            while (s[n] != 0)
            {
                n++;
            }
            return n;
        }

        /// <summary>The idle screen, with the edit line blank.</summary>
        public static void SetDefaultMenu(LCDMenu* menu)
        {
            memset(menu, 0, (uint)sizeof(LCDMenu));
            menu->m_nDepth = 1;
            memset(menu->m_szEdit, 32, 20);
        }

        /// <summary>Frees a menu made with @new; deleteFlag 0 only clears it.</summary>
        public static void DeleteMenu(LCDMenu* menu, uint deleteFlag)
        {
            memset(menu, 0, (uint)sizeof(LCDMenu));
            if (deleteFlag != 0)
            {
                delete(menu);
            }
        }

        /// <summary>The row that shows the cursor: 2 in menus and edit lines, 0 elsewhere.</summary>
        public static int GetCursorRow(LCDMenu* menu)
        {
            if (menu->m_nEditMode != 0 || menu->m_nDepth == 2 || menu->m_nDepth == 3)
            {
                return 2;
            }
            return 0;
        }

        /// <summary>Applies one key to the menu state and returns the new depth.</summary>
        public static int LCDConvertMenu(LCDMenu* menu, int key)
        {
            menu->m_nKey = key;
            if (menu->m_nEditMode != 0)
            {
                string chars = menu->m_nEditMode == 1 ? IP_CHARS : TEXT_CHARS;
                switch (key)
                {
                    case KEY_LEFT:
                        if (menu->m_nCurPos > 0)
                        {
                            menu->m_nPrevPos = menu->m_nCurPos--;
                            menu->m_nCursorMove = 1;
                        }
                        break;
                    case KEY_RIGHT:
                        if (menu->m_nCurPos < 19)
                        {
                            menu->m_nPrevPos = menu->m_nCurPos++;
                            menu->m_nCursorMove = 2;
                        }
                        break;
                    case KEY_TOP:
                    case KEY_BOTTOM:
                        {
                            menu->m_nPrevPos = menu->m_nCurPos;
                            int index = chars.IndexOf((char)menu->m_szEdit[menu->m_nCurPos]);
                            index = (index + (key == KEY_TOP ? 1 : chars.Length - 1)) % chars.Length;
                            menu->m_szEdit[menu->m_nCurPos] = (sbyte)chars[index];
                        }
                        break;
                    case KEY_ENTER:
                        menu->m_nEditMode = 0;
                        menu->m_nDepth++;
                        menu->m_nCurPos = menu->m_nPrevPos = 0;
                        break;
                    case KEY_ESC:
                        menu->m_nEditMode = 0;
                        menu->m_nDepth = 3;
                        menu->m_nCurPos = menu->m_nPrevPos = 0;
                        break;
                }
                return menu->m_nDepth;
            }

            switch (menu->m_nDepth)
            {
                case 1:
                    if (key == KEY_ENTER)
                    {
                        menu->m_nDepth = 2;
                        menu->m_bySelect[1] = 0;
                    }
                    break;
                case 2:
                    if (key == KEY_TOP || key == KEY_BOTTOM)
                    {
                        menu->m_bySelect[1] = Step(menu->m_bySelect[1], key, s_mainMenu.Length);
                    }
                    else if (key == KEY_ENTER && menu->m_bySelect[1] == 0)
                    {
                        menu->m_nDepth = 3;
                        menu->m_bySelect[2] = 0;
                    }
                    else if (key == KEY_ESC)
                    {
                        menu->m_nDepth = 1;
                    }
                    break;
                case 3:
                    if (key == KEY_TOP || key == KEY_BOTTOM)
                    {
                        menu->m_bySelect[2] = Step(menu->m_bySelect[2], key, s_networkMenu.Length);
                    }
                    else if (key == KEY_ENTER && menu->m_bySelect[2] == 0)
                    {
                        menu->m_nEditMode = 1;
                        menu->m_nCurPos = menu->m_nPrevPos = 0;
                    }
                    else if (key == KEY_ENTER)
                    {
                        menu->m_nDepth = 4;
                    }
                    else if (key == KEY_ESC)
                    {
                        menu->m_nDepth = 2;
                    }
                    break;
                default:
                    if (key == KEY_ENTER)
                    {
                        menu->m_nDepth++;
                    }
                    else if (key == KEY_ESC)
                    {
                        menu->m_nDepth = 3;
                    }
                    break;
            }
            return menu->m_nDepth;
        }

        /// <summary>The text of row 1 or 2 of the current screen.</summary>
        public static string GetRowText(LCDMenu* menu, int row)
        {
            string edit = new string(menu->m_szEdit);
            bool ip = menu->m_bySelect[2] == 0;
            int depth = menu->m_nDepth;
            if (depth == 1)
            {
                return row == 1 ? "Front Panel" : "ENTER: Menu";
            }
            if (depth == 2)
            {
                return row == 1 ? "Menu" : s_mainMenu[menu->m_bySelect[1]];
            }
            if (depth == 3 && menu->m_nEditMode == 0)
            {
                return row == 1 ? s_mainMenu[0] : s_networkMenu[menu->m_bySelect[2]];
            }
            if (ip && depth <= 6)
            {
                return row == 1 ? s_ipTitle[depth - 3] : edit;
            }
            if (!ip && depth <= 5)
            {
                return row == 1 ? s_ddnsTitle[depth - 4] : edit;
            }
            if ((ip && depth == 7) || (!ip && depth == 6))
            {
                return row == 1 ? "Save Settings?" : "ENTER:Yes ESC:No";
            }
            // Saving: LCDMan shows the result once the system manager has answered.
            return row == 1 ? "Saving..." : "";
        }

        private static byte Step(byte select, int key, int count)
        {
            return (byte)((select + (key == KEY_BOTTOM ? 1 : count - 1)) % count);
        }
    }
}
