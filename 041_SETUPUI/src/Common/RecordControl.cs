using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media.Animation;

namespace SETUP_UI.Common
{
}
