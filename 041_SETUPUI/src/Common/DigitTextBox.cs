/*
 * Accepts typed input only when it parses as a 32-bit integer, shows a translated error window
 * otherwise, and ignores every key press made while Control is held.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using CommonClassLibrary;
using CommonClassLibrary.CommonWindow;


namespace SETUP_UI.Common
{
    /// <summary>
    /// 정수 입력 박스.
    /// </summary>
    public class DigitTextBox : TextBox
    {
        protected override void OnTextInput(System.Windows.Input.TextCompositionEventArgs e)
        {
            int i;

            // Each input chunk is parsed on its own, so a single typed '-' or '.' is rejected.
            if (Int32.TryParse(e.Text, out i))
            {
                base.OnTextInput(e);
            }
                else WindowManager.ShowErrWindow(LangLib_SL.MultilingualOperation.GetTransText("Enter an integer."));
           

        }

        protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                base.OnKeyDown(e);
        }
    }
}
