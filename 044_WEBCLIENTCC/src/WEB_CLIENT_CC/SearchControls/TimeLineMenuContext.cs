/*
 * Shows a small 'DST ON' / 'DST OFF' menu over the timeline and reports the choice through the
 * selectdata event. Each RightMouse overload records the point the choice refers to in
 * CurrentMousePosition and opens a fresh popup, whose transparent full-host canvas closes the menu
 * on any outside click. Choosing an item raises selectdata with the text, a flag and that stored
 * point, then closes the menu.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

using WEB_CLIENT_CC.Structs;

namespace WEB_CLIENT_CC.SearchControls
{
	public class TimeLineMenuContext
	{
		private Popup popup;
		/// <summary>
		/// Set by RightMouse and read when an item is chosen, so it belongs to the last menu
		/// opened.
		/// </summary>
		private Point CurrentMousePosition;

		/// <summary>
		/// Raised once per chosen item with an object[3] payload; outside clicks raise nothing.
		/// </summary>
		public event Selectdata selectdata;


		public void RightMouse(UIElement Element, MouseButtonEventArgs e)
		{
			// Element must be a FrameworkElement; otherwise fwe is null and reading Name throws
			// NullReferenceException.
			FrameworkElement fwe = Element as FrameworkElement;
			string name = fwe.Name;
			// The root-relative point places the menu; the element-relative point is kept as the
			// one the choice refers to.
			Point mousePosition = e.GetPosition(null);
			Point pos = e.GetPosition(Element);
			CurrentMousePosition = pos;
			ShowPopup(mousePosition);
		}
		/// <summary>
		/// This overload keeps the position the event carries, which is already relative to the
		/// timeline element, for the choice, and places the menu at that position.
		/// </summary>
		public void RightMouse(UIElement Element, PositionEventArgs e)
		{
			FrameworkElement fwe = Element as FrameworkElement;
			string name = fwe.Name;
			Point mousePosition = e.Position;
			CurrentMousePosition = mousePosition;
			ShowPopup(mousePosition);
		}
		private Popup CreateContextMenu(Point currentMousePosition)
		{
			Popup ctxPopup = new Popup();
			Grid innerGrid = new Grid();
			Canvas innerCanvas = new Canvas();

			ctxPopup.Child = innerGrid;

			// Marking the backdrop's presses and release handled stops other handlers from
			// processing them; the right press also suppresses the default Silverlight menu.
			innerCanvas.MouseLeftButtonDown += (sender, e) =>
			{
				HidePopup();
				e.Handled = true;
			};
			innerCanvas.MouseLeftButtonUp += (sender, e) =>
			{
				e.Handled = true;
			};
			innerCanvas.MouseRightButtonDown += (sender, e) =>
			{
				e.Handled = true;
				HidePopup();
			};

			innerCanvas.Background = new SolidColorBrush(Colors.Transparent);
			innerGrid.Children.Add(innerCanvas);
			innerGrid.Children.Add(CreateContextMenuItems(currentMousePosition));

			innerGrid.Width = Application.Current.Host.Content.ActualWidth;
			innerGrid.Height = Application.Current.Host.Content.ActualHeight;
			innerCanvas.Width = innerGrid.Width;
			innerCanvas.Height = innerGrid.Height;
			return ctxPopup;
		}

		private void ShowPopup(Point currentMousePosition)
		{
			if (popup != null)
			{
				popup.IsOpen = false;
				popup = null;
			}

			popup = CreateContextMenu(currentMousePosition);
			popup.IsOpen = true;
		}

		private void HidePopup()
		{
			popup.IsOpen = false;
		}

		private FrameworkElement CreateContextMenuItems(Point currentMousePosition)
		{

			// These texts are matched literally in txb_MouseLeftButtonDown, so a change here needs
			// the same change in that switch.
			string[] Operates = { "DST ON", "DST OFF" };
			ListBox itemsListBox = new ListBox();
			foreach (var operate in Operates)
			{
				TextBlock txb = new TextBlock()
				{
					Text = operate
				};
				txb.MouseLeftButtonDown += new MouseButtonEventHandler(txb_MouseLeftButtonDown);
				txb.MouseLeftButtonUp += new MouseButtonEventHandler(txb_MouseLeftButtonUp);
				itemsListBox.Items.Add(txb);

			}

			// Placed exactly at the given point, with no shift near the window edges.
			Grid containerGrid = new Grid
			{
				HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
				VerticalAlignment = System.Windows.VerticalAlignment.Top,
				Margin = new Thickness(currentMousePosition.X, currentMousePosition.Y, 0, 0)

			};

			containerGrid.Children.Add(itemsListBox);

			return containerGrid;
		}

		private void txb_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			e.Handled = true;
			TextBlock tb = (TextBlock)sender;
			string SendMessage = string.Empty;
			bool isMessage = false;


			// For the two listed texts the message equals the text and isMessage is true; any
			// other text gives an empty message and false.
			switch (tb.Text)
			{
				case "DST ON":
					SendMessage = "DST ON";
					isMessage = true;
					break;
				case "DST OFF":
					SendMessage = "DST OFF";
					isMessage = true;
					break;

				default:
					SendMessage = string.Empty;
					isMessage = false;
					break;
			}

			// Payload order is fixed: [0] message, [1] flag, [2] Point; choosing DST ON sends {
			// "DST ON", true, CurrentMousePosition }.
			object[] data = new object[3] { SendMessage, isMessage, CurrentMousePosition };
			// With no handler attached nothing is raised, but the menu still closes.
			if (selectdata != null)
			{
				selectdata(this, data);
			}
			HidePopup();
		}


		private void Menuitem_Click(object sender, RoutedEventArgs e)
		{
			HidePopup();
		}
		/// <summary>
		/// Marks the release on a menu item handled so it bubbles no further.
		/// </summary>
		protected void txb_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			e.Handled = true;
		}
	}
}
