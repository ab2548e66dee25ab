using System;
using System.Windows.Controls;
using System.Windows.Input;
using LangLib_SL;
using CommonClassLibrary.CommonWindow;

namespace SETUP_UI.Common
{
    /// <summary>
    /// 실수 입력 박스.
    /// </summary>
    public class FloatTextBox : TextBox
    {
        /// <summary>
        /// 경고창을 사용으면 true, 미사용이면 false
        /// </summary>
        public bool IsEnableErrorWindow { get; set; }

        /// <summary>
        /// Text를 입력받는 이벤트 
        /// </summary>
        protected override void OnTextInput(System.Windows.Input.TextCompositionEventArgs e)
        {
            double i;

            // The text as it would read after this input is parsed. Anything Double.TryParse rejects is dropped,
            // except a lone sign or decimal point that starts a number.
            string candidate = this.Text.Substring(0, this.SelectionStart) + e.Text + this.Text.Substring(this.SelectionStart + this.SelectionLength);
            if (Double.TryParse(candidate, out i) || candidate == "-" || candidate == "." || candidate == "-.")
            {
                base.OnTextInput(e);
            }
            else if(this.IsEnableErrorWindow)
                WindowManager.ShowErrWindow(MultilingualOperation.GetTransText("Enter an integer."));

        }
        /// <summary>
        /// key값을 입력받는 이벤트 
        /// ctrl 동시키 입력 이벤트 가로챈다 
        /// </summary>
        protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            // Swallowing Ctrl combinations blocks paste, which would skip the OnTextInput check.
            if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                base.OnKeyDown(e);
        }
     
    }
}
