/*
 * Shows at most one application-wide popup at a time through static state: a flag that blocks new
 * requests and a reference to the last window created. Each ShowWindow and ShowErrWindow overload
 * returns at once if a popup is already open. Otherwise it builds a CommonWindowEx with a
 * translated title, contents, buttons and kind, optionally attaches a result handler, hooks Closed
 * so the flag is cleared, and shows it. Message pieces passed as params are translated one by one
 * and joined with no separator.
 */
using DataMan.Enumerations;
using LangLib_SL;

namespace CommonClassLibrary.CommonWindow
{
    public class WindowManager
    {
        /// <summary>
        /// Set before a popup is built and cleared only in popupWindow_Closed; while it is true,
        /// every show request is dropped along with its handler, so that caller never receives a
        /// result callback.
        /// </summary>
        private static bool IsShow = false;
        /// <summary>
        /// Most recently created popup; popupWindow_Closed does not reset it, so it keeps pointing
        /// at the last window after that window closes.
        /// </summary>
        private static CommonWindowEx popupWindow;

        /// <summary>
        /// The whole message is translated as a single key, unlike the params overloads, which
        /// translate each piece.
        /// </summary>
        public static void ShowWindow(string message, ButtonType buttonType, WindowType windowType, SelectedChildWindowExResultEventHandler eventHandler = null)
        {
            if (!IsShow)
            {
                IsShow = true;
                popupWindow = new CommonWindowEx()
                {
                    WindowTitle = MultilingualOperation.GetTransText("BribeNex ware"),
                    WindowContents = MultilingualOperation.GetTransText(message),
                    WindowButtonType = buttonType,
                    WindowType = windowType
                };

                if (eventHandler != null)
                {
                    popupWindow.SelectedChildWindowResult += eventHandler;
                }

                // Closed is the only route back to IsShow = false, so every path that sets IsShow
                // subscribes here before Show; without it, every later popup would be blocked.
                popupWindow.Closed += new System.EventHandler(popupWindow_Closed);
                popupWindow.Show();
            }
        }

        public static void ShowWindow(ButtonType buttonType, WindowType windowType, params string[] message)
        {
            if (!IsShow)
            {
                IsShow = true;

                string contents = "";
                // Each piece is translated separately and appended with no separator: keys "A" and
                // "B" translating to "x" and "y" give "xy". An empty array gives empty contents.
                foreach (string str in message)
                {
                    contents += MultilingualOperation.GetTransText(str);
                }

                popupWindow = new CommonWindowEx()
                {
                    WindowTitle = MultilingualOperation.GetTransText("BribeNex ware"),
                    WindowContents = contents,
                    WindowButtonType = buttonType,
                    WindowType = windowType
                };

                popupWindow.Closed += new System.EventHandler(popupWindow_Closed);
                popupWindow.Show();
            }
        }

        /// <summary>
        /// Same as the previous overload, but it subscribes the optional handler before Show so
        /// that the handler is attached when the popup reports its result.
        /// </summary>
        public static void ShowWindow(ButtonType buttonType, WindowType windowType, SelectedChildWindowExResultEventHandler eventHandler, params string[] message)
        {
            if (!IsShow)
            {
                IsShow = true;

                string contents = "";
                foreach (string str in message)
                {
                    contents += MultilingualOperation.GetTransText(str);
                }

                popupWindow = new CommonWindowEx()
                {
                    WindowTitle = MultilingualOperation.GetTransText("BribeNex ware"),
                    WindowContents = contents,
                    WindowButtonType = buttonType,
                    WindowType = windowType
                };

                if (eventHandler != null)
                {
                    popupWindow.SelectedChildWindowResult += eventHandler;
                }

                popupWindow.Closed += new System.EventHandler(popupWindow_Closed);
                popupWindow.Show();
            }
        }

        /// <summary>
        /// Always an OK-only ErrorWindow with no result handler.
        /// </summary>
        public static void ShowErrWindow(params string[] message)
        {
            if (!IsShow)
            {
                IsShow = true;

                string contents = "";
                foreach (string str in message)
                {
                    contents += MultilingualOperation.GetTransText(str);
                }

                popupWindow = new CommonWindowEx()
                {
                    WindowTitle = MultilingualOperation.GetTransText("BribeNex ware"),
                    WindowContents = contents,
                    WindowButtonType = ButtonType.OK,
                    WindowType = WindowType.ErrorWindow,
                };

                popupWindow.Closed += new System.EventHandler(popupWindow_Closed);
                popupWindow.Show();
            }
        }

        /// <summary>
        /// Like the overload above, but with an optional result handler. The popup is still fixed
        /// to an OK button and the ErrorWindow kind.
        /// </summary>
        public static void ShowErrWindow(SelectedChildWindowExResultEventHandler eventHandler = null, params string[] message)
        {
            if (!IsShow)
            {
                IsShow = true;

                string contents = "";
                foreach (string str in message)
                {
                    contents += MultilingualOperation.GetTransText(str);
                }

                popupWindow = new CommonWindowEx()
                {
                    WindowTitle = MultilingualOperation.GetTransText("BribeNex ware"),
                    WindowContents = contents,
                    WindowButtonType = ButtonType.OK,
                    WindowType = WindowType.ErrorWindow,
                };

                if (eventHandler != null)
                {
                    popupWindow.SelectedChildWindowResult += eventHandler;
                }
                popupWindow.Closed += new System.EventHandler(popupWindow_Closed);
                popupWindow.Show();
            }
        }

        /// <summary>
        /// Contents come from MessageManager.MakeMessage with the response code and description,
        /// not from translating a key. The button set defaults to OK but can be overridden.
        /// </summary>
        public static void ShowErrWindow(ResponseCode resCode, Description description, ButtonType buttonType = ButtonType.OK, SelectedChildWindowExResultEventHandler eventHandler = null)
        {
            if (!IsShow)
            {
                IsShow = true;

                popupWindow = new CommonWindowEx()
                    {
                        WindowTitle = MultilingualOperation.GetTransText("BribeNex ware"),
                        WindowContents = LangLib_SL.MessageManager.MakeMessage(resCode, description),
                        WindowButtonType = buttonType,
                        WindowType = WindowType.ErrorWindow,
                    };

                if (eventHandler != null)
                {
                    popupWindow.SelectedChildWindowResult += eventHandler;
                }

                popupWindow.Closed += new System.EventHandler(popupWindow_Closed);
                popupWindow.Show();
            }
        }

        /// <summary>
        /// Closes the most recently created popup, if one has ever been created; with none, it does
        /// nothing.
        /// </summary>
        public static void ClosePopupWindow()
        {
            if (popupWindow != null)
            {
                popupWindow.Close();
            }
        }

        #region Event
        /// <summary>
        /// Clears the single-popup guard so the next show request can open a window; any result
        /// handler that was attached stays subscribed to the closed window.
        /// </summary>
        private static void popupWindow_Closed(object sender, System.EventArgs e)
        {
            IsShow = false;
        }
        #endregion
    }
}
