using System.Windows.Controls;
using CommonClassLibrary;
using System.Windows;

namespace SETUP_UI.Common
{
    ///<summary>
    ///불가피하게 ClickMode.Press 영역에서 필요한 텍스트 박스 
    ///</summary>
    public  class DefaultTextBox : TextBox
    {
        /// <summary>
        /// Adds no behaviour of its own. The type exists so it can be told apart from a plain
        /// TextBox.
        /// </summary>
        public DefaultTextBox()
            : base()
        {

        }

      
    }
}
