/*
 * Shows a right-click menu over a media tile and turns each choice into a call on that tile's
 * player control. RightMouse stores the player, the selection flag and the UI mode, then ShowPopup
 * closes any open menu and builds a new Popup: a transparent canvas sized to the whole host
 * catches outside clicks, and a list placed at the pointer holds the items. Choosing an item or
 * clicking outside closes the popup through HidePopup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

using WEB_CLIENT_CC.Structs;
using WEB_CLIENT_CC.MediaPlayer;
using LangLib_SL;

namespace WEB_CLIENT_CC
{
	public class PopupContext
	{
		private Popup popup;
		private WEB_CLIENT_CC.MediaPlayer.MediaPlayerCtl media;
		/// <summary>
		/// Set by RightMouse and read by CreateContextMenuItems, so RightMouse must run first.
		/// </summary>
		private bool _isSelected = false;
		private UI_MODE _mode;

		public void RightMouse(UIElement Element, MouseButtonEventArgs e, bool isSelected, UI_MODE mode, bool isArea, bool isPTZ)
		{
			// Element must be a MediaPlayerCtl, or this cast throws InvalidCastException.
			media = (WEB_CLIENT_CC.MediaPlayer.MediaPlayerCtl)Element;
			_isSelected = isSelected;
			_mode = mode;
			Point mousePosition = e.GetPosition(null);
			ShowPopup(mousePosition, isArea, isPTZ);
		}


		private Popup CreateContextMenu(Point currentMousePosition, bool isArea, bool isPTZ)
		{
			Popup ctxPopup = new Popup();
			Grid innerGrid = new Grid();
			Canvas innerCanvas = new Canvas();

			ctxPopup.Child = innerGrid;
			innerCanvas.MouseLeftButtonDown += (sender, e) =>
				{
					HidePopup();
				};
			innerCanvas.MouseRightButtonDown += (sender, e) =>
				{
					// Handling the right press suppresses the default Silverlight right-click
					// menu.
					e.Handled = true;
					HidePopup();
				};
			innerCanvas.Background = new SolidColorBrush(Colors.Transparent);
			innerGrid.Children.Add(innerCanvas);
			innerGrid.Children.Add(CreateContextMenuItems(currentMousePosition, isArea, isPTZ));

			// Sizing to the host content lets the backdrop cover the whole app, so any outside
			// click closes the menu.
			innerGrid.Width = Application.Current.Host.Content.ActualWidth;
			innerGrid.Height = Application.Current.Host.Content.ActualHeight;
			innerCanvas.Width = innerGrid.Width;
			innerCanvas.Height = innerGrid.Height;
			return ctxPopup;
		}

		private void ShowPopup(Point currentMousePosition, bool isArea, bool isPTZ)
		{
			if (popup != null)
			{
				popup.IsOpen = false;
				popup = null;
			}

			popup = CreateContextMenu(currentMousePosition, isArea, isPTZ);
			popup.IsOpen = true;
		}

		/// <summary>
		/// Only reached from handlers of a popup that ShowPopup has already stored, so popup is
		/// set.
		/// </summary>
		private void HidePopup()
		{
			popup.IsOpen = false;
		}

		private FrameworkElement CreateContextMenuItems(Point currentMousePosition, bool isArea, bool isPTZ)
		{
			bool isAre = isArea;
			// Index 0 is delete, 1 area zoom, 2 back to 1x; the indices double as the Tag values
			// switched on in lbl_MouseLeftButtonDown.
			string[] Items = { "     " + MultilingualOperation.GetTransText("Delete Camera (delete channel in Tile)"), MultilingualOperation.GetTransText("AreaZoom"), "     " + MultilingualOperation.GetTransText("Goto1x (zoom x1)") };
			ListBox itemsListBox = new ListBox();
			// In SEARCH mode, or when isArea is false, only the delete item is shown.
			if (_mode != UI_MODE.SEARCH)
			{
				if (isAre)
				{
					for (int i = 0; i < Items.Length; i++)
					{
						if (i == 1)
						{
							CheckBox chk = new CheckBox
								{
									Content = Items[i]
								};
							if (_isSelected == true)
							{
								chk.IsChecked = true;
							}
							else
							{
								chk.IsChecked = false;
							}
							chk.Click += new RoutedEventHandler(cb_Click);
							itemsListBox.Items.Add(chk);
						}
						else
						{
							Label txb = new Label
								{
									Content = Items[i]

								};
							txb.Tag = i;
							txb.MouseLeftButtonDown += lbl_MouseLeftButtonDown;
							itemsListBox.Items.Add(txb);
						}
					}

					// Relies on the loop placing the checkbox at index 1 and Goto1x at 2; Goto1x
					// is enabled only while the box is ticked, and isPTZ false disables both.
					if (((CheckBox)itemsListBox.Items[1]).IsChecked == false)
					{
						((Label)itemsListBox.Items[2]).IsEnabled = false;
						((Label)itemsListBox.Items[2]).Foreground = new SolidColorBrush(Colors.Gray);
					}
					else
					{
						((Label)itemsListBox.Items[2]).IsEnabled = true;
						((Label)itemsListBox.Items[2]).Foreground = new SolidColorBrush(Colors.Black);
					}
					if (isPTZ == false)
					{
						((CheckBox)itemsListBox.Items[1]).IsEnabled = false;
						((Label)itemsListBox.Items[2]).IsEnabled = false;
						((Label)itemsListBox.Items[2]).Foreground = new SolidColorBrush(Colors.Gray);
					}
				}
				else
				{
					Label txb = new Label
						{
							Content = Items[0]
						};
					txb.Tag = 0;
					txb.MouseLeftButtonDown += lbl_MouseLeftButtonDown;
					itemsListBox.Items.Add(txb);

				}
			}
			else
			{
				Label txb = new Label
					{
						Content = Items[0]
					};
				txb.Tag = 0;
				txb.MouseLeftButtonDown += lbl_MouseLeftButtonDown;
				itemsListBox.Items.Add(txb);
			}

			double x = currentMousePosition.X;
			double y = currentMousePosition.Y;

			// Near the right or bottom edge the menu shifts back: a click at x = 950 puts it at
			// 836, and y = 700 puts it at 647.
			if (x > 910)
			{
				x = currentMousePosition.X - 114;
			}

			if (y > 695)
			{
				y = currentMousePosition.Y - 53;
			}



			Grid containerGrid = new Grid
			{
				HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
				VerticalAlignment = System.Windows.VerticalAlignment.Top,
				Margin = new Thickness(x, y, 0, 0)
			};

			containerGrid.Children.Add(itemsListBox);

			return containerGrid;
		}

		/// <summary>
		/// Any click, ticking or unticking, calls AreaZoomMode once; the box's state is not read.
		/// </summary>
		private void cb_Click(object sender, RoutedEventArgs e)
		{
			media.AreaZoomMode();
			HidePopup();

		}

		private void lbl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			Label lb = (Label)sender;
			int tag = (int)lb.Tag;


			// Tag 0 ends any area zoom before deleting the tile; tag 2 returns to 1x zoom.
			switch (tag)
			{
				case 0:
					media.CompultionEndAreaZoom();
					media.TileDelete();
					HidePopup();
					break;

				case 1:
					break;

				case 2:
					media.Goto1x();
					HidePopup();
					break;

				default:
					break;
			}

		}
	}
}
