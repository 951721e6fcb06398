namespace MMLPyuta
{
    partial class FormMain
    {
        /// <summary>必要なデザイナ変数です。</summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>使用中のリソースをすべてクリーンアップします。</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonUpdate = new System.Windows.Forms.Button();
            this.radioButtonBIOS = new System.Windows.Forms.RadioButton();
            this.radioButtonBASIC = new System.Windows.Forms.RadioButton();
            this.textBoxInfo = new System.Windows.Forms.TextBox();
            this.radioButtonROMDRV = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radioButtonBIOSDRV = new System.Windows.Forms.RadioButton();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.checkBoxmk2 = new System.Windows.Forms.CheckBox();
            this.radioButtonROM4000UseTitle = new System.Windows.Forms.RadioButton();
            this.radioButtonROM8000UseTitle = new System.Windows.Forms.RadioButton();
            this.radioButtonROM8000NoTitle = new System.Windows.Forms.RadioButton();
            this.buttonClear = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.radioButtonOctOvError = new System.Windows.Forms.RadioButton();
            this.radioButtonOctOvMove = new System.Windows.Forms.RadioButton();
            this.radioButtonOctOvMute = new System.Windows.Forms.RadioButton();
            this.numericUpDownTrans = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.pictureBoxTitle = new System.Windows.Forms.PictureBox();
            this.checkBoxSizeChangeKeepAspect = new System.Windows.Forms.CheckBox();
            this.checkBoxSizeChange = new System.Windows.Forms.CheckBox();
            this.checkBoxTitleCentering = new System.Windows.Forms.CheckBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.numericUpDownVol3 = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.numericUpDownVol2 = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.numericUpDownVol1 = new System.Windows.Forms.NumericUpDown();
            this.richTextBoxMML = new System.Windows.Forms.RichTextBox();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTrans)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxTitle)).BeginInit();
            this.groupBox4.SuspendLayout();
            this.groupBox5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownVol3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownVol2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownVol1)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonSave
            // 
            resources.ApplyResources(this.buttonSave, "buttonSave");
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.UseVisualStyleBackColor = true;
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // buttonUpdate
            // 
            resources.ApplyResources(this.buttonUpdate, "buttonUpdate");
            this.buttonUpdate.Name = "buttonUpdate";
            this.buttonUpdate.UseVisualStyleBackColor = true;
            this.buttonUpdate.Click += new System.EventHandler(this.buttonUpdate_Click);
            // 
            // radioButtonBIOS
            // 
            resources.ApplyResources(this.radioButtonBIOS, "radioButtonBIOS");
            this.radioButtonBIOS.Name = "radioButtonBIOS";
            this.radioButtonBIOS.UseVisualStyleBackColor = true;
            this.radioButtonBIOS.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // radioButtonBASIC
            // 
            resources.ApplyResources(this.radioButtonBASIC, "radioButtonBASIC");
            this.radioButtonBASIC.Name = "radioButtonBASIC";
            this.radioButtonBASIC.UseVisualStyleBackColor = true;
            this.radioButtonBASIC.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // textBoxInfo
            // 
            resources.ApplyResources(this.textBoxInfo, "textBoxInfo");
            this.textBoxInfo.Name = "textBoxInfo";
            this.textBoxInfo.ReadOnly = true;
            // 
            // radioButtonROMDRV
            // 
            resources.ApplyResources(this.radioButtonROMDRV, "radioButtonROMDRV");
            this.radioButtonROMDRV.Checked = true;
            this.radioButtonROMDRV.Name = "radioButtonROMDRV";
            this.radioButtonROMDRV.TabStop = true;
            this.radioButtonROMDRV.UseVisualStyleBackColor = true;
            this.radioButtonROMDRV.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.radioButtonBIOSDRV);
            this.groupBox1.Controls.Add(this.radioButtonBIOS);
            this.groupBox1.Controls.Add(this.radioButtonROMDRV);
            this.groupBox1.Controls.Add(this.radioButtonBASIC);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // radioButtonBIOSDRV
            // 
            resources.ApplyResources(this.radioButtonBIOSDRV, "radioButtonBIOSDRV");
            this.radioButtonBIOSDRV.Name = "radioButtonBIOSDRV";
            this.radioButtonBIOSDRV.UseVisualStyleBackColor = true;
            this.radioButtonBIOSDRV.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // groupBox3
            // 
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Controls.Add(this.checkBoxmk2);
            this.groupBox3.Controls.Add(this.radioButtonROM4000UseTitle);
            this.groupBox3.Controls.Add(this.radioButtonROM8000UseTitle);
            this.groupBox3.Controls.Add(this.radioButtonROM8000NoTitle);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // checkBoxmk2
            // 
            resources.ApplyResources(this.checkBoxmk2, "checkBoxmk2");
            this.checkBoxmk2.Name = "checkBoxmk2";
            this.checkBoxmk2.UseVisualStyleBackColor = true;
            // 
            // radioButtonROM4000UseTitle
            // 
            resources.ApplyResources(this.radioButtonROM4000UseTitle, "radioButtonROM4000UseTitle");
            this.radioButtonROM4000UseTitle.Name = "radioButtonROM4000UseTitle";
            this.radioButtonROM4000UseTitle.UseVisualStyleBackColor = true;
            // 
            // radioButtonROM8000UseTitle
            // 
            resources.ApplyResources(this.radioButtonROM8000UseTitle, "radioButtonROM8000UseTitle");
            this.radioButtonROM8000UseTitle.Name = "radioButtonROM8000UseTitle";
            this.radioButtonROM8000UseTitle.TabStop = true;
            this.radioButtonROM8000UseTitle.UseVisualStyleBackColor = true;
            // 
            // radioButtonROM8000NoTitle
            // 
            resources.ApplyResources(this.radioButtonROM8000NoTitle, "radioButtonROM8000NoTitle");
            this.radioButtonROM8000NoTitle.Checked = true;
            this.radioButtonROM8000NoTitle.Name = "radioButtonROM8000NoTitle";
            this.radioButtonROM8000NoTitle.TabStop = true;
            this.radioButtonROM8000NoTitle.UseVisualStyleBackColor = true;
            this.radioButtonROM8000NoTitle.CheckedChanged += new System.EventHandler(this.radioButtonROM8000NoTitle_CheckedChanged);
            // 
            // buttonClear
            // 
            resources.ApplyResources(this.buttonClear, "buttonClear");
            this.buttonClear.Name = "buttonClear";
            this.buttonClear.UseVisualStyleBackColor = true;
            this.buttonClear.Click += new System.EventHandler(this.buttonClear_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.radioButtonOctOvError);
            this.groupBox2.Controls.Add(this.radioButtonOctOvMove);
            this.groupBox2.Controls.Add(this.radioButtonOctOvMute);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // radioButtonOctOvError
            // 
            resources.ApplyResources(this.radioButtonOctOvError, "radioButtonOctOvError");
            this.radioButtonOctOvError.Name = "radioButtonOctOvError";
            this.radioButtonOctOvError.UseVisualStyleBackColor = true;
            // 
            // radioButtonOctOvMove
            // 
            resources.ApplyResources(this.radioButtonOctOvMove, "radioButtonOctOvMove");
            this.radioButtonOctOvMove.Name = "radioButtonOctOvMove";
            this.radioButtonOctOvMove.UseVisualStyleBackColor = true;
            // 
            // radioButtonOctOvMute
            // 
            resources.ApplyResources(this.radioButtonOctOvMute, "radioButtonOctOvMute");
            this.radioButtonOctOvMute.Checked = true;
            this.radioButtonOctOvMute.Name = "radioButtonOctOvMute";
            this.radioButtonOctOvMute.TabStop = true;
            this.radioButtonOctOvMute.UseVisualStyleBackColor = true;
            // 
            // numericUpDownTrans
            // 
            resources.ApplyResources(this.numericUpDownTrans, "numericUpDownTrans");
            this.numericUpDownTrans.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.numericUpDownTrans.Minimum = new decimal(new int[] {
            60,
            0,
            0,
            -2147483648});
            this.numericUpDownTrans.Name = "numericUpDownTrans";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // pictureBoxTitle
            // 
            resources.ApplyResources(this.pictureBoxTitle, "pictureBoxTitle");
            this.pictureBoxTitle.BackColor = System.Drawing.Color.White;
            this.pictureBoxTitle.Name = "pictureBoxTitle";
            this.pictureBoxTitle.TabStop = false;
            this.pictureBoxTitle.DragDrop += new System.Windows.Forms.DragEventHandler(this.pictureBoxTitle_DragDrop);
            this.pictureBoxTitle.DragEnter += new System.Windows.Forms.DragEventHandler(this.pictureBoxTitle_DragEnter);
            // 
            // checkBoxSizeChangeKeepAspect
            // 
            resources.ApplyResources(this.checkBoxSizeChangeKeepAspect, "checkBoxSizeChangeKeepAspect");
            this.checkBoxSizeChangeKeepAspect.Checked = true;
            this.checkBoxSizeChangeKeepAspect.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxSizeChangeKeepAspect.Name = "checkBoxSizeChangeKeepAspect";
            this.checkBoxSizeChangeKeepAspect.UseVisualStyleBackColor = true;
            this.checkBoxSizeChangeKeepAspect.CheckedChanged += new System.EventHandler(this.checkBoxSizeChangeKeepAspect_CheckedChanged);
            // 
            // checkBoxSizeChange
            // 
            resources.ApplyResources(this.checkBoxSizeChange, "checkBoxSizeChange");
            this.checkBoxSizeChange.Checked = true;
            this.checkBoxSizeChange.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxSizeChange.Name = "checkBoxSizeChange";
            this.checkBoxSizeChange.UseVisualStyleBackColor = true;
            this.checkBoxSizeChange.CheckedChanged += new System.EventHandler(this.checkBoxSizeChange_CheckedChanged);
            // 
            // checkBoxTitleCentering
            // 
            resources.ApplyResources(this.checkBoxTitleCentering, "checkBoxTitleCentering");
            this.checkBoxTitleCentering.Checked = true;
            this.checkBoxTitleCentering.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxTitleCentering.Name = "checkBoxTitleCentering";
            this.checkBoxTitleCentering.UseVisualStyleBackColor = true;
            this.checkBoxTitleCentering.CheckedChanged += new System.EventHandler(this.checkBoxTitleCentering_CheckedChanged);
            // 
            // groupBox4
            // 
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Controls.Add(this.label3);
            this.groupBox4.Controls.Add(this.pictureBoxTitle);
            this.groupBox4.Controls.Add(this.checkBoxTitleCentering);
            this.groupBox4.Controls.Add(this.checkBoxSizeChangeKeepAspect);
            this.groupBox4.Controls.Add(this.checkBoxSizeChange);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // groupBox5
            // 
            resources.ApplyResources(this.groupBox5, "groupBox5");
            this.groupBox5.Controls.Add(this.label9);
            this.groupBox5.Controls.Add(this.label8);
            this.groupBox5.Controls.Add(this.label7);
            this.groupBox5.Controls.Add(this.numericUpDownVol3);
            this.groupBox5.Controls.Add(this.label6);
            this.groupBox5.Controls.Add(this.numericUpDownVol2);
            this.groupBox5.Controls.Add(this.label5);
            this.groupBox5.Controls.Add(this.label4);
            this.groupBox5.Controls.Add(this.numericUpDownVol1);
            this.groupBox5.Controls.Add(this.label2);
            this.groupBox5.Controls.Add(this.numericUpDownTrans);
            this.groupBox5.Controls.Add(this.groupBox2);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.TabStop = false;
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // numericUpDownVol3
            // 
            resources.ApplyResources(this.numericUpDownVol3, "numericUpDownVol3");
            this.numericUpDownVol3.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this.numericUpDownVol3.Name = "numericUpDownVol3";
            this.numericUpDownVol3.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // numericUpDownVol2
            // 
            resources.ApplyResources(this.numericUpDownVol2, "numericUpDownVol2");
            this.numericUpDownVol2.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this.numericUpDownVol2.Name = "numericUpDownVol2";
            this.numericUpDownVol2.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // numericUpDownVol1
            // 
            resources.ApplyResources(this.numericUpDownVol1, "numericUpDownVol1");
            this.numericUpDownVol1.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this.numericUpDownVol1.Name = "numericUpDownVol1";
            this.numericUpDownVol1.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // richTextBoxMML
            // 
            resources.ApplyResources(this.richTextBoxMML, "richTextBoxMML");
            this.richTextBoxMML.Name = "richTextBoxMML";
            this.richTextBoxMML.TextChanged += new System.EventHandler(this.textBoxMML_TextChanged);
            // 
            // FormMain
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.richTextBoxMML);
            this.Controls.Add(this.groupBox5);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.buttonClear);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.textBoxInfo);
            this.Controls.Add(this.buttonUpdate);
            this.Controls.Add(this.buttonSave);
            this.Name = "FormMain";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTrans)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxTitle)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownVol3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownVol2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownVol1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.Button buttonUpdate;
        private System.Windows.Forms.RadioButton radioButtonBIOS;
        private System.Windows.Forms.RadioButton radioButtonBASIC;
        private System.Windows.Forms.TextBox textBoxInfo;
        private System.Windows.Forms.RadioButton radioButtonROMDRV;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton radioButtonBIOSDRV;
        private System.Windows.Forms.Button buttonClear;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.RadioButton radioButtonOctOvMove;
        private System.Windows.Forms.RadioButton radioButtonOctOvMute;
        private System.Windows.Forms.RadioButton radioButtonOctOvError;
        private System.Windows.Forms.NumericUpDown numericUpDownTrans;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.PictureBox pictureBoxTitle;
        private System.Windows.Forms.CheckBox checkBoxSizeChangeKeepAspect;
        private System.Windows.Forms.CheckBox checkBoxSizeChange;
        private System.Windows.Forms.CheckBox checkBoxTitleCentering;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.NumericUpDown numericUpDownVol1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.NumericUpDown numericUpDownVol3;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.NumericUpDown numericUpDownVol2;
        private System.Windows.Forms.RadioButton radioButtonROM4000UseTitle;
        private System.Windows.Forms.RadioButton radioButtonROM8000UseTitle;
        private System.Windows.Forms.RadioButton radioButtonROM8000NoTitle;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.RichTextBox richTextBoxMML;
        private System.Windows.Forms.CheckBox checkBoxmk2;
    }
}
