/*
 * Reusable user control that exposes its caption text as a dependency property so the caption can
 * be bound or styled.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
namespace SETUP_UI.Common
{
	public partial class GroupBox : UserControl
	{
		/// <summary>
		/// The default caption is a run of spaces rather than an empty string.
		/// </summary>
		public static readonly DependencyProperty GroupBoxTextProperty = DependencyProperty.Register("GroupBoxText", typeof(string), typeof(GroupBox), new PropertyMetadata("     "));
		public GroupBox()
		{
			this.InitializeComponent();
		}
		public string GroupBoxText
		{
			get
			{
				return (string)GetValue(GroupBoxTextProperty);
			}
			set
			{
				SetValue(GroupBoxTextProperty, value);
			}
		}
	}
}
