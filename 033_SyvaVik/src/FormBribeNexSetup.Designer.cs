namespace SyvaVik
{
    partial class FormBribeNexSetup
    {
        /// <summary>
        /// 필수 디자이너 변수입니다.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 사용 중인 모든 리소스를 정리합니다.
        /// </summary>
        /// <param name="disposing">관리되는 리소스를 삭제해야 하면 true이고, 그렇지 않으면 false입니다.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form 디자이너에서 생성한 코드

        /// <summary>
        /// 디자이너 지원에 필요한 메서드입니다.
        /// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SyvaVik.FormBribeNexSetup));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.panel2 = new System.Windows.Forms.Panel();
            this.grpCycle = new System.Windows.Forms.GroupBox();
            this.checkBoxUse = new System.Windows.Forms.CheckBox();
            this.groupBoxTime = new System.Windows.Forms.GroupBox();
            this.comboBoxValue = new System.Windows.Forms.ComboBox();
            this.labelDay = new System.Windows.Forms.Label();
            this.labelTime = new System.Windows.Forms.Label();
            this.dateTimeValue = new System.Windows.Forms.DateTimePicker();
            this.groupBoxCycle = new System.Windows.Forms.GroupBox();
            this.radioButtonCycle3 = new System.Windows.Forms.RadioButton();
            this.radioButtonCycle2 = new System.Windows.Forms.RadioButton();
            this.radioButtonCycle1 = new System.Windows.Forms.RadioButton();
            this.toolTipSetup = new System.Windows.Forms.ToolTip(this.components);
            this.ButtonSave = new System.Windows.Forms.Button();
            this.ButtonCancel = new System.Windows.Forms.Button();
            this.panel2.SuspendLayout();
            this.grpCycle.SuspendLayout();
            this.groupBoxTime.SuspendLayout();
            this.groupBoxCycle.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "RefreshDocViewHS.png");
            this.imageList1.Images.SetKeyName(1, "AddTableHS.png");
            this.imageList1.Images.SetKeyName(2, "SaveAsWebPageHS.png");
            this.imageList1.Images.SetKeyName(3, "HighlightHS.png");
            this.imageList1.Images.SetKeyName(4, "AddToFavoritesHS.png");
            this.imageList1.Images.SetKeyName(5, "EditInformationHS.png");
            this.imageList1.Images.SetKeyName(6, "DeleteFolderHS.png");
            this.imageList1.Images.SetKeyName(7, "folderopen.ico");
            this.imageList1.Images.SetKeyName(8, "openHS.png");
            this.imageList1.Images.SetKeyName(9, "Cancel.png");
            this.imageList1.Images.SetKeyName(10, "PrintPreviewHS.png");
            this.imageList1.Images.SetKeyName(11, "delete_16x.ico");
            this.imageList1.Images.SetKeyName(12, "SaveInfo.png");
            this.imageList1.Images.SetKeyName(13, "servers.ico");
            this.imageList1.Images.SetKeyName(14, "SetupTool.ico");
            this.imageList1.Images.SetKeyName(15, "Upgrade Server.ico");
            this.imageList1.Images.SetKeyName(16, "ConnectTest.png");
            // 
            // panel2
            // 
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel2.Controls.Add(this.grpCycle);
            this.panel2.Location = new System.Drawing.Point(12, 12);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(427, 218);
            this.panel2.TabIndex = 2;
            // 
            // grpCycle
            // 
            this.grpCycle.Controls.Add(this.checkBoxUse);
            this.grpCycle.Controls.Add(this.groupBoxTime);
            this.grpCycle.Controls.Add(this.groupBoxCycle);
            this.grpCycle.Location = new System.Drawing.Point(12, 9);
            this.grpCycle.Name = "grpCycle";
            this.grpCycle.Size = new System.Drawing.Size(402, 180);
            this.grpCycle.TabIndex = 1;
            this.grpCycle.TabStop = false;
            this.grpCycle.Text = "AutoCheck Setting";
            // 
            // checkBoxUse
            // 
            this.checkBoxUse.AutoSize = true;
            this.checkBoxUse.Checked = true;
            this.checkBoxUse.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxUse.Location = new System.Drawing.Point(11, 20);
            this.checkBoxUse.Name = "checkBoxUse";
            this.checkBoxUse.Size = new System.Drawing.Size(111, 16);
            this.checkBoxUse.TabIndex = 3;
            this.checkBoxUse.Text = "Use AutoCheck";
            this.checkBoxUse.UseVisualStyleBackColor = true;
            this.checkBoxUse.CheckedChanged += new System.EventHandler(this.checkBoxUse_CheckedChanged);
            // 
            // groupBoxTime
            // 
            this.groupBoxTime.Controls.Add(this.comboBoxValue);
            this.groupBoxTime.Controls.Add(this.labelDay);
            this.groupBoxTime.Controls.Add(this.labelTime);
            this.groupBoxTime.Controls.Add(this.dateTimeValue);
            this.groupBoxTime.Location = new System.Drawing.Point(15, 97);
            this.groupBoxTime.Name = "groupBoxTime";
            this.groupBoxTime.Size = new System.Drawing.Size(372, 73);
            this.groupBoxTime.TabIndex = 7;
            this.groupBoxTime.TabStop = false;
            this.groupBoxTime.Text = "Update Check Interval";
            // 
            // comboBoxValue
            // 
            this.comboBoxValue.FormattingEnabled = true;
            this.comboBoxValue.Items.AddRange(new object[] {
            "월요일",
            "화요일",
            "수요일",
            "목요일",
            "금요일",
            "토요일",
            "일요일"});
            this.comboBoxValue.Location = new System.Drawing.Point(75, 20);
            this.comboBoxValue.Name = "comboBoxValue";
            this.comboBoxValue.Size = new System.Drawing.Size(232, 20);
            this.comboBoxValue.TabIndex = 8;
            this.comboBoxValue.SelectedIndexChanged += new System.EventHandler(this.comboBoxValue_SelectedIndexChanged);
            // 
            // labelDay
            // 
            this.labelDay.Font = new System.Drawing.Font("굴림", 9F);
            this.labelDay.Location = new System.Drawing.Point(17, 20);
            this.labelDay.Name = "labelDay";
            this.labelDay.Size = new System.Drawing.Size(52, 20);
            this.labelDay.TabIndex = 60;
            this.labelDay.Text = "* Day";
            this.labelDay.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelTime
            // 
            this.labelTime.Font = new System.Drawing.Font("굴림", 9F);
            this.labelTime.Location = new System.Drawing.Point(16, 43);
            this.labelTime.Name = "labelTime";
            this.labelTime.Size = new System.Drawing.Size(52, 20);
            this.labelTime.TabIndex = 59;
            this.labelTime.Text = "* Time";
            this.labelTime.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // dateTimeValue
            // 
            this.dateTimeValue.CustomFormat = "HH:mm:ss";
            this.dateTimeValue.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimeValue.Location = new System.Drawing.Point(75, 42);
            this.dateTimeValue.Name = "dateTimeValue";
            this.dateTimeValue.ShowUpDown = true;
            this.dateTimeValue.Size = new System.Drawing.Size(232, 21);
            this.dateTimeValue.TabIndex = 9;
            this.dateTimeValue.Value = new System.DateTime(2008, 4, 11, 23, 0, 0, 0);
            this.dateTimeValue.ValueChanged += new System.EventHandler(this.txtClientID_TextChanged);
            // 
            // groupBoxCycle
            // 
            this.groupBoxCycle.Controls.Add(this.radioButtonCycle3);
            this.groupBoxCycle.Controls.Add(this.radioButtonCycle2);
            this.groupBoxCycle.Controls.Add(this.radioButtonCycle1);
            this.groupBoxCycle.Location = new System.Drawing.Point(15, 42);
            this.groupBoxCycle.Name = "groupBoxCycle";
            this.groupBoxCycle.Size = new System.Drawing.Size(372, 49);
            this.groupBoxCycle.TabIndex = 3;
            this.groupBoxCycle.TabStop = false;
            this.groupBoxCycle.Text = "Define Check Interval ";
            // 
            // radioButtonCycle3
            // 
            this.radioButtonCycle3.AutoSize = true;
            this.radioButtonCycle3.Location = new System.Drawing.Point(260, 20);
            this.radioButtonCycle3.Name = "radioButtonCycle3";
            this.radioButtonCycle3.Size = new System.Drawing.Size(68, 16);
            this.radioButtonCycle3.TabIndex = 6;
            this.radioButtonCycle3.Text = "Monthly";
            this.radioButtonCycle3.UseVisualStyleBackColor = true;
            this.radioButtonCycle3.CheckedChanged += new System.EventHandler(this.radioButtonCycle_CheckedChanged);
            // 
            // radioButtonCycle2
            // 
            this.radioButtonCycle2.AutoSize = true;
            this.radioButtonCycle2.Location = new System.Drawing.Point(134, 20);
            this.radioButtonCycle2.Name = "radioButtonCycle2";
            this.radioButtonCycle2.Size = new System.Drawing.Size(63, 16);
            this.radioButtonCycle2.TabIndex = 5;
            this.radioButtonCycle2.Text = "Weekly";
            this.radioButtonCycle2.UseVisualStyleBackColor = true;
            this.radioButtonCycle2.CheckedChanged += new System.EventHandler(this.radioButtonCycle_CheckedChanged);
            // 
            // radioButtonCycle1
            // 
            this.radioButtonCycle1.AutoSize = true;
            this.radioButtonCycle1.Location = new System.Drawing.Point(11, 20);
            this.radioButtonCycle1.Name = "radioButtonCycle1";
            this.radioButtonCycle1.Size = new System.Drawing.Size(51, 16);
            this.radioButtonCycle1.TabIndex = 4;
            this.radioButtonCycle1.Text = "Daily";
            this.radioButtonCycle1.UseVisualStyleBackColor = true;
            this.radioButtonCycle1.CheckedChanged += new System.EventHandler(this.radioButtonCycle_CheckedChanged);
            // 
            // ButtonSave
            // 
            this.ButtonSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ButtonSave.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ButtonSave.ImageList = this.imageList1;
            this.ButtonSave.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ButtonSave.Location = new System.Drawing.Point(285, 245);
            this.ButtonSave.Name = "ButtonSave";
            this.ButtonSave.Size = new System.Drawing.Size(71, 25);
            this.ButtonSave.TabIndex = 0;
            this.ButtonSave.Text = "Save";
            this.ButtonSave.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.ButtonSave.UseVisualStyleBackColor = false;
            this.ButtonSave.Click += new System.EventHandler(this.ButtonSave_Click);
            // 
            // ButtonCancel
            // 
            this.ButtonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ButtonCancel.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ButtonCancel.ImageList = this.imageList1;
            this.ButtonCancel.Location = new System.Drawing.Point(367, 245);
            this.ButtonCancel.Name = "ButtonCancel";
            this.ButtonCancel.Size = new System.Drawing.Size(71, 25);
            this.ButtonCancel.TabIndex = 1;
            this.ButtonCancel.Text = " Cancel";
            this.ButtonCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.ButtonCancel.UseVisualStyleBackColor = false;
            this.ButtonCancel.Click += new System.EventHandler(this.ButtonCancel_Click);
            // 
            // FormBribeNexSetup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(451, 283);
            this.Controls.Add(this.ButtonSave);
            this.Controls.Add(this.ButtonCancel);
            this.Controls.Add(this.panel2);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormBribeNexSetup";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Sample Suite Update Manager Setup";
            this.Activated += new System.EventHandler(this.FormBribeNexSetup_Activated);
            this.Load += new System.EventHandler(this.FormBribeNexSetup_Load);
            this.panel2.ResumeLayout(false);
            this.grpCycle.ResumeLayout(false);
            this.grpCycle.PerformLayout();
            this.groupBoxTime.ResumeLayout(false);
            this.groupBoxCycle.ResumeLayout(false);
            this.groupBoxCycle.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        public System.Windows.Forms.ImageList imageList1;
        public System.Windows.Forms.Panel panel2;
        public System.Windows.Forms.GroupBox grpCycle;
        public System.Windows.Forms.CheckBox checkBoxUse;
        public System.Windows.Forms.GroupBox groupBoxTime;
        public System.Windows.Forms.ComboBox comboBoxValue;
        public System.Windows.Forms.Label labelDay;
        public System.Windows.Forms.Label labelTime;
        public System.Windows.Forms.DateTimePicker dateTimeValue;
        public System.Windows.Forms.GroupBox groupBoxCycle;
        public System.Windows.Forms.RadioButton radioButtonCycle3;
        public System.Windows.Forms.RadioButton radioButtonCycle2;
        public System.Windows.Forms.RadioButton radioButtonCycle1;
        private System.Windows.Forms.ToolTip toolTipSetup;
        public System.Windows.Forms.Button ButtonSave;
        public System.Windows.Forms.Button ButtonCancel;
    }
}
