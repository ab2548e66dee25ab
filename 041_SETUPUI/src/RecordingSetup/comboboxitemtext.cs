using System;
namespace SETUP_UI.RecordingSetup
{
    /// <summary>
    /// ComboBoxItem을 View와 Data값으로 분리해 사용하기 위한 묶음 클래스.
    /// </summary>
    public class ComboBoxItemText
    {
        /// <summary>
        /// Holds only the displayed string. Text stays null until set.
        /// </summary>
        public String Text { get; set; }
    }
}
