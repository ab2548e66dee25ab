/*
 * A user control that exposes a selection event, whose subscribers are combined into a private
 * delegate. It also holds a helper that builds a TabItem with fixed styling and a caller-chosen
 * tag.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;
using SETUP_UI.Common;
using SETUP_UI.Common.UserControls;

namespace SETUP_UI.SubTab
{
    public partial class MainMenu : UserControl
    {
        private SelectionChanged op = null;
        /// <summary>
        /// Handlers added and removed here are combined into op, the private delegate behind this
        /// event.
        /// </summary>
        public event SelectionChanged OnSelected
        {
            add { op += value; }
            remove { op -= value; }
        }

        public MainMenu()
        {
            InitializeComponent();
            MakeTab("", "Hrdware", 1);
        }

        public void Navigation(XElement navi)
        {
          
        }

        /// <summary>
        /// Builds a hand-cursor tab with a fixed size of 127x35, 14-point black text and top-left
        /// alignment. Tag carries the caller's value, for example 1 from the constructor.
        /// </summary>
        private TabItem MakeTab(string name, string header, object tag)
        {
            TabItem newTab = new TabItem();
            newTab.Name = name;
            newTab.Header = header;
            newTab.Cursor = Cursors.Hand;
            newTab.FontSize = 14;
            newTab.Tag = tag;
            newTab.Foreground = new SolidColorBrush(Colors.Black);

            newTab.Height = 35;
            newTab.Width = 127;

            newTab.HorizontalAlignment = HorizontalAlignment.Left;
            newTab.VerticalAlignment = VerticalAlignment.Top;

            return newTab;
        }
    }
}
