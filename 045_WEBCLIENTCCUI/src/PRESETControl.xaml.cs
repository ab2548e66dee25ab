/*
 * Edits presets numbered 1 to 127. A grid lists the saved presets, a number combo and a name box
 * hold the entry being edited, and the buttons turn user actions into PresetExecute calls with an
 * action string. The control only sends requests; the list itself arrives later through
 * GetPresetList, after OpenGrid has shown a loading indicator. Selecting a grid row copies its
 * number and name into the editors. Picking a number fills the name box from the grid's list when
 * that number is present.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using WEB_CLIENT_CC.Structs;
using WEB_CLIENT_CC_UI.LiveControl;

namespace WEB_CLIENT_CC_UI
{
    public partial class PRESETControl : UserControl
    {
        /// <summary>
        /// The action is "move", "add", "del" or "delAll", as sent by the buttons; idx and
        /// presetName come from the selected row or from the editors.
        /// </summary>
        public delegate void PresetCommand(object sender, string action, int idx, string presetName);
        public event PresetCommand PresetExecute;
        private const int MAX_PRESETCOUNT = 127;
        public PRESETControl()
        {
            InitializeComponent();
            // Numbers 1 to 127 fill the combo, so its index is the preset number minus one;
            // resetting SelectedIndex inside the loop leaves the first entry selected.
            for (int i = 1; i <= MAX_PRESETCOUNT; i++)
            {
                CB_NUMBER.Items.Add(i);
                CB_NUMBER.SelectedIndex = 0;
            }
            this.DG_VIEW.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(DG_VIEW_SelectionChanged);
            this.CB_NUMBER.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(CB_NUMBER_SelectionChanged);
            this.BTN_ALLDELETE.Click += new RoutedEventHandler(BTN_ALLDELETE_Click);
            this.BTN_CLOSE.Click += new RoutedEventHandler(BTN_CLOSE_Click);
            this.BTN_DELETE.Click += new RoutedEventHandler(BTN_DELETE_Click);
            this.BTN_SAVE.Click += new RoutedEventHandler(BTN_SAVE_Click);
            this.BTN_EXECUTE.Click += new RoutedEventHandler(BTN_EXECUTE_Click);

        }

        void DG_VIEW_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            PresetObject Item = (PresetObject)this.DG_VIEW.SelectedItem;
            if (Item != null)
            {
                this.CB_NUMBER.SelectedValue = Item.Num;
                this.TB_TEXTINPUT.Text = Item.Name;
            }
            else
            {
                // With no selected row, the editors reset to number 1 and an empty name.
                this.CB_NUMBER.SelectedIndex = 0;
                this.TB_TEXTINPUT.Text = "";
            }
        }

        void CB_NUMBER_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            List<PresetObject> items = (List<PresetObject>)this.DG_VIEW.ItemsSource;
            if (items != null)
            {
                // Each non-matching row blanks the name before the loop moves on, so the name
                // stays blank unless some row matches; with an empty list the name is left as it
                // was.
                for (int i = 0; i < items.Count; i++)
                {
                    if (Convert.ToInt32(CB_NUMBER.SelectedValue) == items[i].Num)
                    {
                        this.TB_TEXTINPUT.Text = items[i].Name;
                        break;
                    }
                    else
                    {
                        this.TB_TEXTINPUT.Text = "";
                    }
                }
            }

        }

        public void GetPresetList(string[] name, byte[] index)
        {
            loading1.Visibility = System.Windows.Visibility.Collapsed;
            // The previous selection is remembered so the refreshed list keeps the same row; with
            // nothing selected this is -1, which the check below accepts and reapplies as no
            // selection.
            int idx = DG_VIEW.SelectedIndex;
            List<WEB_CLIENT_CC.Structs.PresetObject> lists = new List<PresetObject>();
            // name and index are parallel arrays walked by name's length, so index must be at
            // least as long; entries numbered 0 or above 127 are skipped.
            for (int i = 0; i < name.Length; i++)
            {
                if (0 < index[i] && index[i] <= MAX_PRESETCOUNT)
                {
                    PresetObject m_preset = new PresetObject()
                    {
                        Num = index[i],
                        Name = name[i]
                    };
                    lists.Add(m_preset);
                }

            }
            DG_VIEW.ItemsSource = lists;
            // If the new list has idx rows or fewer, the first row is selected instead.
            if (lists.Count > idx)
            {
                this.DG_VIEW.SelectedIndex = idx;
                this.DG_VIEW.UpdateLayout();
                DG_VIEW.ScrollIntoView(DG_VIEW.SelectedItem, DG_VIEW.CurrentColumn);
            }
            else this.DG_VIEW.SelectedIndex = 0;

        }

        private void BTN_EXECUTE_Click(object sender, RoutedEventArgs e)
        {
            if (PresetExecute != null)
            {
                PresetObject Item = (PresetObject)this.DG_VIEW.SelectedItem;
                if (Item != null)
                {
                    PresetExecute(this, "move", Item.Num, Item.Name);
                }
            }
        }

        private void BTN_SAVE_Click(object sender, RoutedEventArgs e)
        {

            // The pattern matches any character other than ASCII letters, digits and whitespace,
            // so a name such as "Door-1" is refused while a name of only spaces passes.
            System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"[^a-zA-Z0-9\s]");
            if (reg.IsMatch(this.TB_TEXTINPUT.Text))
            {
                MyMessageBox mybox = new MyMessageBox();
                mybox.Closed += new EventHandler(mybox_Closed);
                mybox.txtMessage.Text = LangLib_SL.MultilingualOperation.GetTransText("Please use the alphanumeric characters.");
                mybox.Show();
            }
            else
            {
                if (PresetExecute != null)
                {
                    string temp = string.Empty;
                    // An empty name becomes "Preset " plus the combo number, e.g. "Preset 5"; the
                    // number sent is the combo value, not the grid selection.
                    if (this.TB_TEXTINPUT.Text == "")
                    {
                        temp = "Preset " + this.CB_NUMBER.SelectedValue.ToString();
                    }
                    else
                    {
                        temp = this.TB_TEXTINPUT.Text;
                    }

                    PresetExecute(this, "add", Convert.ToInt32(this.CB_NUMBER.SelectedValue), temp);
                }
            }

        }

        void mybox_Closed(object sender, EventArgs e)
        {
            MyMessageBox msg = (MyMessageBox)sender;
            // The name box is cleared and refocused only when the message box reports a false
            // result; closing it without a result keeps the text.
            if (msg.DialogResult.HasValue && !msg.DialogResult.Value)
            {
                this.TB_TEXTINPUT.Text = "";
                this.TB_TEXTINPUT.Focus();
            }
        }

        private void BTN_DELETE_Click(object sender, RoutedEventArgs e)
        {
            if (PresetExecute != null)
            {
                PresetObject Item = (PresetObject)this.DG_VIEW.SelectedItem;
                if (Item != null)
                {
                    PresetExecute(this, "del", Item.Num, Item.Name);
                }
            }
        }

        private void BTN_CLOSE_Click(object sender, RoutedEventArgs e)
        {
            this.CloseGrid();
        }

        public void CloseGrid()
        {
            // Dropping ItemsSource empties the grid, so the next OpenGrid shows only the loading
            // indicator until GetPresetList supplies a fresh list.
            this.DG_VIEW.ItemsSource = null;
            this.Visibility = System.Windows.Visibility.Collapsed;
            this.loading1.Visibility = System.Windows.Visibility.Collapsed;
        }

        public void OpenGrid()
        {
            this.Visibility = System.Windows.Visibility.Visible;
            this.loading1.Visibility = System.Windows.Visibility.Visible;
        }

        public void LoadingClose()
        {
            // Hides only the loading indicator; the list and the control's visibility stay as they
            // are.
            this.loading1.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void BTN_ALLDELETE_Click(object sender, RoutedEventArgs e)
        {
            if (PresetExecute != null)
            {
                // Delete-all carries no number or name, so 0 and an empty string fill those
                // arguments.
                PresetExecute(this, "delAll", 0, "");
            }
        }
    }
}
