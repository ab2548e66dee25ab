/*
 * Loads the auto-check settings from the INI update section into the controls, lets the user edit
 * them and writes them back on Save. On Load, readSetupregi sets the check box and a cycle radio
 * button. Checking a radio button runs radioButtonCycle_CheckedChanged, which refills the day list
 * and resets the time to now. readSetupregi then overwrites the time and day with the stored
 * values. Save writes four keys and closes; Cancel reloads the stored values and closes.
 */
using System;
using System.Windows.Forms;
using NiwLib.NiwInfo;
using UpdateCommon;


namespace SyvaVik
{
    public partial class FormBribeNexSetup : Form
    {
        /// <summary>
        /// Set only by radioButtonCycle_CheckedChanged and written as CheckCycle on Save.
        /// </summary>
        int m_nCycleIndex = 1; // 1:Daily 2:Weekly 3:Monthly
        bool m_fMessage = false;
        System.Windows.Forms.Form frmMessage = new System.Windows.Forms.Form();

        string AutoCheck;
        string CheckCycle;
        int nTime;
        int nDay=1;

        public FormBribeNexSetup()
        {
            InitializeComponent();
        }

        private void FormBribeNexSetup_Load(object sender, EventArgs e)
        {
            CurrentValueSet();

            ReloadToolTip();
            readSetupregi();
        }

        /// <summary>
        /// Returns 0 on success and -1 if any read or parse throws; controls set before the failure
        /// keep their new values.
        /// </summary>
        public int readSetupregi()
        {
            try
            {
               AutoCheck = NiwInfoManager.IniReadValue(NiwInfoManager.UpdateSession, "AutoCheck");
               if (AutoCheck.Contains("Y"))
               {
                   this.checkBoxUse.Checked = true;
               }
               else
               {
                   this.checkBoxUse.Checked = false;
               }

               CheckCycle = NiwInfoManager.IniReadValue(NiwInfoManager.UpdateSession, "CheckCycle");
               // "3" is tested before "2"; any other text, including empty, selects Daily.
               if (CheckCycle.Contains("3"))
               {
                   this.radioButtonCycle3.Checked = true;
               }
               else if (CheckCycle.Contains("2"))
               {
                   this.radioButtonCycle2.Checked = true;
               }
               else
               {
                   this.radioButtonCycle1.Checked = true;
               }

               // CheckValue2 holds HHmmss as digits, so "233000" parses to 233000, giving hour 23,
               // minute 30 and second 0.
               nTime = int.Parse((NiwInfoManager.IniReadValue(NiwInfoManager.UpdateSession, "CheckValue2")));

               // Must follow the radio selection above, because checking a radio button resets the
               // picker to now; only the time part is shown.
               dateTimeValue.Value = new DateTime(2008, 4, 11, nTime / 10000, nTime / 100 % 100, nTime % 100);

               // For Daily the day list was cleared, so no day is read; otherwise the stored
               // 1-based day maps to a list index, so 3 selects index 2.
               if (!CheckCycle.Contains("1"))
               {
                   nDay = int.Parse((NiwInfoManager.IniReadValue(NiwInfoManager.UpdateSession, "CheckValue1")));
                   this.comboBoxValue.SelectedIndex = nDay - 1;
               }
            }
            catch
            {
               return -1;
            }
            return 0;
        }

        private void FormBribeNexSetup_Activated(object sender, EventArgs e)
        {
            this.BringToFront();
            TopMost = false;
        }

        public void ButtonSave_Click(object sender, EventArgs e)
        {
            NiwInfoManager.IniWriteValue(NiwInfoManager.UpdateSession, "AutoCheck", (checkBoxUse.Checked == true) ? "Y" : "N");
            // Uses the digit kept by the radio handler rather than re-reading the buttons.
            NiwInfoManager.IniWriteValue(NiwInfoManager.UpdateSession, "CheckCycle", m_nCycleIndex.ToString());

            // The day text is empty in Daily mode, so an empty CheckValue1 is stored there.
            if (comboBoxValue.Text.Trim() != "")
            {
               NiwInfoManager.IniWriteValue(NiwInfoManager.UpdateSession, "CheckValue1", (comboBoxValue.SelectedIndex + 1).ToString());
            }
            else
            {
                NiwInfoManager.IniWriteValue(NiwInfoManager.UpdateSession, "CheckValue1", "");
            }

            // Same HHmmss layout that readSetupregi parses back into hours, minutes and seconds.
            NiwInfoManager.IniWriteValue(NiwInfoManager.UpdateSession, "CheckValue2", dateTimeValue.Value.ToString("HHmmss"));
            
            this.Close();
        }

        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            // Puts the stored values back into the controls, dropping unsaved edits.
            readSetupregi();
            this.Close();
        }

        private void ButtonConnect_Click(object sender, EventArgs e)
        {
        }

        private void frmMessage_Activated(object sender, EventArgs e)
        {
		}

        private void checkBoxUse_CheckedChanged(object sender, EventArgs e)
        {
            this.ButtonSave.Enabled = true;
        }

        private void radioButtonCycle_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rdoButton = (RadioButton)sender;
            // The event fires for the button being unchecked too; only the newly checked one is
            // handled.
            if (rdoButton.Checked == false)
            {
                return;
         }

            // The cycle number is the last character of the button name, so radioButtonCycle2
            // gives 2; renaming a button changes this.
            m_nCycleIndex = Convert.ToInt32(rdoButton.Name.Substring(rdoButton.Name.Length - 1, 1));
            this.comboBoxValue.Text = "";

            switch (m_nCycleIndex)
            {
                case 1: // 매일
                    this.comboBoxValue.Items.Clear();
                    this.comboBoxValue.Text = "";
                    this.comboBoxValue.Enabled = false;
                    this.dateTimeValue.Value = DateTime.Now;
                    break;


                case 2: // 주간
                    this.comboBoxValue.Items.Clear();
                    // Seven entries from message ids 23 to 29, matching stored days 1 to 7.
                    for (int i = 23; i <= 29; i++)
                    {
                        comboBoxValue.Items.Add(ClassDefine.GetMessage(i));
                    }
                    this.comboBoxValue.Enabled = true;
                    this.comboBoxValue.SelectedIndex = 0;
                    this.dateTimeValue.Value = DateTime.Now;
                    break;

                case 3: // 월간
                    this.comboBoxValue.Items.Clear();
                    
                    for (int i = 1; i <= 31; i++)
                    {
                        // Thirty-one entries, one per day of the month, each number followed by
                        // message 92.
                        comboBoxValue.Items.Add(i.ToString() + " " + ClassDefine.GetMessage(92));
                    }
                    this.comboBoxValue.Enabled = true;
                    this.comboBoxValue.SelectedIndex = 0;
                    this.dateTimeValue.Value = DateTime.Now;
                    break;

             }
            
            
            this.ButtonSave.Enabled = true;
        }

        private void CurrentValueSet()
        {
        }

        private void txtClientID_TextChanged(object sender, EventArgs e)
        {
            this.ButtonSave.Enabled = true;
        }

        private void comboBoxValue_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignores index changes while the list is disabled in Daily mode.
            if (this.comboBoxValue.Enabled == true)
                this.ButtonSave.Enabled = true;
        }

        private void rdoFTPIP_CheckedChanged(object sender, EventArgs e)
        {
        }

        public void ReloadToolTip()
        {
            toolTipSetup.SetToolTip(this.ButtonSave, ButtonSave.Text);
            toolTipSetup.SetToolTip(this.ButtonCancel, ButtonCancel.Text);
        }

    }
}
