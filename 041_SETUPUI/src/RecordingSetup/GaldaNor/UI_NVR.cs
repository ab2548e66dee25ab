/*
 * An empty subclass of UI_BASE_UNIT that inherits all of its behavior.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;


namespace SETUP_UI.RecordingSetup.GaldaNor
{
    public class UI_NVR : UI_BASE_UNIT
    {
        public UI_NVR()
        {
            
        }
    }
}
