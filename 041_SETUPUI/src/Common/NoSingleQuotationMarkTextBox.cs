/*
 * Limits a text box's length by comparing AnsiUtil.GetAnsiCount with MaxLength, can refuse a typed
 * single quotation mark, and lets only Ctrl, Ctrl+C, Ctrl+X and Ctrl+V through among Control
 * combinations. Typed text is checked before the base TextBox inserts it, while pasted text is
 * inserted first and then cut down.
 */
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows.Input;
using CommonClassLibrary;
using CommonClassLibrary.CommonWindow;

namespace SETUP_UI.Common
{
    /// <summary>
    /// 단일 따옴표(') 입력 방지 텍스트 박스 
    /// </summary>
    public class NoSingleQuotationMarkTextBox : TextBox
    {
        // 공백 입력을 허용하지 않는 TextBox flag
        public bool IsNoSpace { get; set; }

        // 단일 따옴표 입력을 허용하지 않는 TextBox flag
        public bool IsNoSingleQuotationMark { get; set; }

        public NoSingleQuotationMarkTextBox()
            : base()
        {
            this.TextWrapping = System.Windows.TextWrapping.NoWrap;  
        }

        /// <summary>
        /// key값을 입력받는 이벤트 
        /// </summary>
        protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
            {
                switch (e.Key)
                {
                    case Key.LeftCtrl: case Key.RightCtrl: // Ctrl
                    case Key.C:	// Ctrl+C
                    case Key.X: // Ctrl+X
                        base.OnKeyDown(e);
                        break;

					// Ctrl+V
					case Key.V:	
						// 붙여넣기처리
						base.OnKeyDown(e);

						// Max 글자수 체크
						if (base.MaxLength > 0 && AnsiUtil.GetAnsiCount(this.Text) > base.MaxLength)
						{
							// Rebuilds the text from the start, counting a character above 0xFF as
							// two and others as one, and stops before the first character that
							// would pass MaxLength; with MaxLength 5, "ab가나" counts 1, 2, 4 and
							// then 6, so "ab가" is kept.
							StringBuilder tmp = new StringBuilder();
							int cnt = 0;

							foreach (char c in this.Text)
							{
								if (cnt + (c > 0xFF ? 2 : 1) > base.MaxLength)
									break;

								if (c > 0xFF)
									cnt += 2;
								else
									cnt += 1;

								tmp.Append(c);
							}

							this.Text = tmp.ToString();  
						}
						break;

                    default:
                        // Any other Control combination shows the error window and never reaches
                        // the base handler, so it leaves the text unchanged.
                        WindowManager.ShowErrWindow(LangLib_SL.MultilingualOperation.GetTransText("An invalid character or key\u00A0was entered."));
                        break;

                }

            }
            else
                base.OnKeyDown(e);

          
        }

        /// <summary>
        /// Text값을 입력받는 이벤트 
        /// </summary>
        protected override void OnTextInput(System.Windows.Input.TextCompositionEventArgs e)
        {
            // The current text plus the new input is measured; over the limit the input is marked
            // handled and dropped with no message.
            if (base.MaxLength > 0 && AnsiUtil.GetAnsiCount(this.Text + e.Text) > base.MaxLength)
            {
                e.Handled = true;
            }
            else if (IsNoSingleQuotationMark && e.Text == "'")
            {
                WindowManager.ShowErrWindow(LangLib_SL.MultilingualOperation.GetTransText("Can not use the single quotation mark(').")); 
            }
            else
            {
                base.OnTextInput(e);
            }

           
        }
    }
}
