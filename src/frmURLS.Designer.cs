namespace JsonToCSV
{
    partial class frmURLs
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmURLs));
            this.txtURLs = new System.Windows.Forms.TextBox();
            this.btnConvert = new System.Windows.Forms.Button();
            this.bw = new System.ComponentModel.BackgroundWorker();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.btnSettings = new System.Windows.Forms.Button();
            this.pnlRepeat = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.drpTimerTimeType = new System.Windows.Forms.ComboBox();
            this.txtTimerValue = new System.Windows.Forms.TextBox();
            this.chkTimer = new System.Windows.Forms.CheckBox();
            this.grpMultiple = new System.Windows.Forms.GroupBox();
            this.chkURLErrorStopProcessing = new System.Windows.Forms.CheckBox();
            this.chkRemoveDuplicates = new System.Windows.Forms.CheckBox();
            this.radioMultipleOneForEach = new System.Windows.Forms.RadioButton();
            this.radioMultipleMerge = new System.Windows.Forms.RadioButton();
            this.chkRememberURLs = new System.Windows.Forms.CheckBox();
            this.progress = new System.Windows.Forms.ProgressBar();
            this.pnlRepeat.SuspendLayout();
            this.grpMultiple.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtURLs
            // 
            this.txtURLs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtURLs.Location = new System.Drawing.Point(10, 22);
            this.txtURLs.MaxLength = 0;
            this.txtURLs.Multiline = true;
            this.txtURLs.Name = "txtURLs";
            this.txtURLs.Size = new System.Drawing.Size(1023, 331);
            this.txtURLs.TabIndex = 1;
            this.txtURLs.TextChanged += new System.EventHandler(this.txtURLs_TextChanged);
            // 
            // btnConvert
            // 
            this.btnConvert.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom)));
            this.btnConvert.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnConvert.Location = new System.Drawing.Point(366, 369);
            this.btnConvert.Name = "btnConvert";
            this.btnConvert.Size = new System.Drawing.Size(273, 46);
            this.btnConvert.TabIndex = 2;
            this.btnConvert.Text = "Download and Convert";
            this.btnConvert.UseVisualStyleBackColor = true;
            this.btnConvert.Click += new System.EventHandler(this.btnConvert_Click);
            // 
            // bw
            // 
            this.bw.WorkerReportsProgress = true;
            this.bw.WorkerSupportsCancellation = true;
            this.bw.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bw_DoWork);
            this.bw.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.bw_ProgressChanged);
            // 
            // btnSettings
            // 
            this.btnSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSettings.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSettings.Image = global::JsonToCSV.Properties.Resources.cog;
            this.btnSettings.Location = new System.Drawing.Point(990, 369);
            this.btnSettings.Name = "btnSettings";
            this.btnSettings.Size = new System.Drawing.Size(46, 46);
            this.btnSettings.TabIndex = 3;
            this.btnSettings.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSettings.UseVisualStyleBackColor = true;
            this.btnSettings.Click += new System.EventHandler(this.btnSettings_Click);
            // 
            // pnlRepeat
            // 
            this.pnlRepeat.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pnlRepeat.Controls.Add(this.label1);
            this.pnlRepeat.Controls.Add(this.drpTimerTimeType);
            this.pnlRepeat.Controls.Add(this.txtTimerValue);
            this.pnlRepeat.Location = new System.Drawing.Point(61, 374);
            this.pnlRepeat.Name = "pnlRepeat";
            this.pnlRepeat.Size = new System.Drawing.Size(266, 46);
            this.pnlRepeat.TabIndex = 5;
            this.pnlRepeat.Visible = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(4, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(71, 13);
            this.label1.TabIndex = 7;
            this.label1.Text = "Repeat every";
            // 
            // drpTimerTimeType
            // 
            this.drpTimerTimeType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.drpTimerTimeType.FormattingEnabled = true;
            this.drpTimerTimeType.Items.AddRange(new object[] {
            "seconds",
            "minutes",
            "hours",
            "days"});
            this.drpTimerTimeType.Location = new System.Drawing.Point(135, 11);
            this.drpTimerTimeType.Name = "drpTimerTimeType";
            this.drpTimerTimeType.Size = new System.Drawing.Size(105, 21);
            this.drpTimerTimeType.TabIndex = 6;
            // 
            // txtTimerValue
            // 
            this.txtTimerValue.Location = new System.Drawing.Point(81, 13);
            this.txtTimerValue.Name = "txtTimerValue";
            this.txtTimerValue.Size = new System.Drawing.Size(48, 20);
            this.txtTimerValue.TabIndex = 1;
            // 
            // chkTimer
            // 
            this.chkTimer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkTimer.Appearance = System.Windows.Forms.Appearance.Button;
            this.chkTimer.AutoSize = true;
            this.chkTimer.Image = global::JsonToCSV.Properties.Resources.timer1;
            this.chkTimer.Location = new System.Drawing.Point(12, 373);
            this.chkTimer.Name = "chkTimer";
            this.chkTimer.Size = new System.Drawing.Size(43, 41);
            this.chkTimer.TabIndex = 6;
            this.chkTimer.UseVisualStyleBackColor = true;
            this.chkTimer.CheckedChanged += new System.EventHandler(this.chkTimer_CheckedChanged);
            // 
            // grpMultiple
            // 
            this.grpMultiple.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom)));
            this.grpMultiple.Controls.Add(this.chkURLErrorStopProcessing);
            this.grpMultiple.Controls.Add(this.chkRemoveDuplicates);
            this.grpMultiple.Controls.Add(this.radioMultipleOneForEach);
            this.grpMultiple.Controls.Add(this.radioMultipleMerge);
            this.grpMultiple.Location = new System.Drawing.Point(655, 359);
            this.grpMultiple.Name = "grpMultiple";
            this.grpMultiple.Size = new System.Drawing.Size(329, 61);
            this.grpMultiple.TabIndex = 7;
            this.grpMultiple.TabStop = false;
            this.grpMultiple.Text = "Multiple URLs entered:";
            // 
            // chkURLErrorStopProcessing
            // 
            this.chkURLErrorStopProcessing.AutoSize = true;
            this.chkURLErrorStopProcessing.Location = new System.Drawing.Point(138, 1);
            this.chkURLErrorStopProcessing.Margin = new System.Windows.Forms.Padding(2);
            this.chkURLErrorStopProcessing.Name = "chkURLErrorStopProcessing";
            this.chkURLErrorStopProcessing.Size = new System.Drawing.Size(171, 17);
            this.chkURLErrorStopProcessing.TabIndex = 11;
            this.chkURLErrorStopProcessing.Text = "If error occurs, stop processing";
            this.chkURLErrorStopProcessing.UseVisualStyleBackColor = true;
            // 
            // chkRemoveDuplicates
            // 
            this.chkRemoveDuplicates.AutoSize = true;
            this.chkRemoveDuplicates.Location = new System.Drawing.Point(199, 38);
            this.chkRemoveDuplicates.Name = "chkRemoveDuplicates";
            this.chkRemoveDuplicates.Size = new System.Drawing.Size(132, 17);
            this.chkRemoveDuplicates.TabIndex = 2;
            this.chkRemoveDuplicates.Text = "remove duplicate rows";
            this.chkRemoveDuplicates.UseVisualStyleBackColor = true;
            // 
            // radioMultipleOneForEach
            // 
            this.radioMultipleOneForEach.AutoSize = true;
            this.radioMultipleOneForEach.Location = new System.Drawing.Point(6, 19);
            this.radioMultipleOneForEach.Name = "radioMultipleOneForEach";
            this.radioMultipleOneForEach.Size = new System.Drawing.Size(195, 17);
            this.radioMultipleOneForEach.TabIndex = 1;
            this.radioMultipleOneForEach.TabStop = true;
            this.radioMultipleOneForEach.Text = "Create a new CSV file for each URL";
            this.radioMultipleOneForEach.UseVisualStyleBackColor = true;
            this.radioMultipleOneForEach.CheckedChanged += new System.EventHandler(this.radioMultipleOneForEach_CheckedChanged);
            // 
            // radioMultipleMerge
            // 
            this.radioMultipleMerge.AutoSize = true;
            this.radioMultipleMerge.Location = new System.Drawing.Point(6, 38);
            this.radioMultipleMerge.Name = "radioMultipleMerge";
            this.radioMultipleMerge.Size = new System.Drawing.Size(186, 17);
            this.radioMultipleMerge.TabIndex = 0;
            this.radioMultipleMerge.TabStop = true;
            this.radioMultipleMerge.Text = "Merge rows into the same CSV file";
            this.radioMultipleMerge.UseVisualStyleBackColor = true;
            this.radioMultipleMerge.CheckedChanged += new System.EventHandler(this.radioMultipleMerge_CheckedChanged);
            // 
            // chkRememberURLs
            // 
            this.chkRememberURLs.AutoSize = true;
            this.chkRememberURLs.Location = new System.Drawing.Point(12, 355);
            this.chkRememberURLs.Margin = new System.Windows.Forms.Padding(2);
            this.chkRememberURLs.Name = "chkRememberURLs";
            this.chkRememberURLs.Size = new System.Drawing.Size(113, 17);
            this.chkRememberURLs.TabIndex = 8;
            this.chkRememberURLs.Text = "Remember URL(s)";
            this.chkRememberURLs.UseVisualStyleBackColor = true;
            this.chkRememberURLs.CheckedChanged += new System.EventHandler(this.chkRememberURLs_CheckedChanged);
            // 
            // progress
            // 
            this.progress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progress.Location = new System.Drawing.Point(9, -2);
            this.progress.Margin = new System.Windows.Forms.Padding(2);
            this.progress.Name = "progress";
            this.progress.Size = new System.Drawing.Size(1022, 24);
            this.progress.TabIndex = 9;
            this.progress.Visible = false;
            // 
            // frmURLs
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1047, 427);
            this.Controls.Add(this.progress);
            this.Controls.Add(this.chkRememberURLs);
            this.Controls.Add(this.grpMultiple);
            this.Controls.Add(this.chkTimer);
            this.Controls.Add(this.pnlRepeat);
            this.Controls.Add(this.btnSettings);
            this.Controls.Add(this.btnConvert);
            this.Controls.Add(this.txtURLs);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmURLs";
            this.Text = "JSON URLs";
            this.Load += new System.EventHandler(this.frmURLs_Load);
            this.pnlRepeat.ResumeLayout(false);
            this.pnlRepeat.PerformLayout();
            this.grpMultiple.ResumeLayout(false);
            this.grpMultiple.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox txtURLs;
        private System.Windows.Forms.Button btnConvert;
        private System.ComponentModel.BackgroundWorker bw;
        private System.Windows.Forms.Button btnSettings;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Panel pnlRepeat;
        private System.Windows.Forms.TextBox txtTimerValue;
        private System.Windows.Forms.ComboBox drpTimerTimeType;
        private System.Windows.Forms.CheckBox chkTimer;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox grpMultiple;
        private System.Windows.Forms.RadioButton radioMultipleOneForEach;
        private System.Windows.Forms.RadioButton radioMultipleMerge;
        private System.Windows.Forms.CheckBox chkRemoveDuplicates;
        private System.Windows.Forms.CheckBox chkRememberURLs;
        private System.Windows.Forms.ProgressBar progress;
        private System.Windows.Forms.CheckBox chkURLErrorStopProcessing;
    }
}
