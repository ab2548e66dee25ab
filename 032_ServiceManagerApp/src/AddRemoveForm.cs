using System;
using System.Drawing;
using System.Windows.Forms;

using LangLib;
using DllLicenseMan;

namespace ServiceManagerApp
{
    /// <summary>
    /// The dialog that adds a product key to the master's program file (IsAdd) or removes an
    /// additional key from it. The caller has checked the account and the USB dongle.
    /// </summary>
    public class AddRemoveForm : Form
    {
        /// <summary>The expired-key value the caller hands over (KeyGeneration.makeKey(1, "enon")).</summary>
        public string ExpirKey;

        public bool IsAdd;

        public SystemControl m_SysCtrl;

        private readonly string m_strKey;

        private Label m_lblMsg;
        private TextBox m_tbKey;
        private Button m_btnOK;
        private Button m_btnCancel;

        public AddRemoveForm() : this("")
        {
        }

        public AddRemoveForm(string key)
        {
            m_strKey = key;
            InitializeComponent();
            Load += new EventHandler(AddRemoveForm_Load);
        }

        private void InitializeComponent()
        {
            m_lblMsg = new Label();
            m_tbKey = new TextBox();
            m_btnOK = new Button();
            m_btnCancel = new Button();
            SuspendLayout();

            m_lblMsg.AutoSize = true;
            m_lblMsg.Location = new Point(12, 15);

            m_tbKey.Location = new Point(12, 40);
            m_tbKey.Size = new Size(330, 22);

            m_btnOK.Location = new Point(186, 76);
            m_btnOK.Size = new Size(75, 23);
            m_btnOK.Click += new EventHandler(m_btnOK_Click);

            m_btnCancel.DialogResult = DialogResult.Cancel;
            m_btnCancel.Location = new Point(267, 76);
            m_btnCancel.Size = new Size(75, 23);

            AcceptButton = m_btnOK;
            CancelButton = m_btnCancel;
            ClientSize = new Size(354, 111);
            Controls.Add(m_lblMsg);
            Controls.Add(m_tbKey);
            Controls.Add(m_btnOK);
            Controls.Add(m_btnCancel);
            Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ResumeLayout(false);
            PerformLayout();
        }

        private void AddRemoveForm_Load(object sender, EventArgs e)
        {
            Text = m_SysCtrl.GetText(StringID.Tab_Product_Key);
            m_btnCancel.Text = m_SysCtrl.GetText(StringID.Common_Q_CLOSE);
            m_tbKey.Text = m_strKey;
            m_tbKey.ReadOnly = !IsAdd;

            if (IsAdd)
            {
                m_lblMsg.Text = m_SysCtrl.GetText(StringID.IDS_NIW_TAB3_MSG_ADDKEY);
                m_btnOK.Text = m_SysCtrl.GetText(StringID.Tab_Add_BTN);
            }
            else
            {
                m_lblMsg.Text = m_SysCtrl.GetText(StringID.IDS_NIW_TAB3_REMOVE_PKEY);
                m_btnOK.Text = m_SysCtrl.GetText(StringID.MAIN_SERVICE_REMOVE);
            }
        }

        private void m_btnOK_Click(object sender, EventArgs e)
        {
            bool bDone = IsAdd ? AddKey(m_tbKey.Text.Replace("-", "").Replace(" ", "")) : RemoveKey(m_strKey);
            if (!bDone)
            {
                MessageBox.Show(m_SysCtrl.GetText(StringID.IDS_NIW_TAB3_INSERT_PKEY_DKEY), m_SysCtrl.GetText(StringID.IDS_NIW_ERROR), MessageBoxButtons.OK);
                return;
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>Appends a valid key to the master's program file.</summary>
        private bool AddKey(string key)
        {
            if (!USBLicense.IsKeyValid(key))
                return false;

            return USBLicense.SetupLicenseFILE(key);
        }

        /// <summary>
        /// Cuts the key's block and those after it from the end of the file, then appends the later
        /// keys again in their order. The master key (the last block) is never removed.
        /// </summary>
        private bool RemoveKey(string key)
        {
            AddLicense.InitKeyFromFile();
            int depth = AddLicense.ListKey.IndexOf(key) + 1;
            if (depth < 2)
                return false;

            USBLicense.clearFile(depth);
            for (int i = depth - 2; i >= 0; i--)
            {
                if (!USBLicense.SetupLicenseFILE(AddLicense.ListKey[i]))
                    return false;
            }
            return true;
        }
    }
}
