namespace JsonToCSV
{
    partial class frmValidator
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmValidator));
            this.txtPattern = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.ofdOpen = new System.Windows.Forms.OpenFileDialog();
            this.btnOpen = new System.Windows.Forms.Button();
            this.bw = new System.ComponentModel.BackgroundWorker();
            this.txtErrors = new System.Windows.Forms.TextBox();
            this.chkOneLineAtATime = new System.Windows.Forms.CheckBox();
            this.chkValidatorStopAtFirstError = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // txtPattern
            // 
            this.txtPattern.Location = new System.Drawing.Point(100, 52);
            this.txtPattern.Margin = new System.Windows.Forms.Padding(4);
            this.txtPattern.Name = "txtPattern";
            this.txtPattern.Size = new System.Drawing.Size(373, 22);
            this.txtPattern.TabIndex = 0;
            this.txtPattern.Text = "{.*?}";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(17, 60);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(54, 17);
            this.label1.TabIndex = 1;
            this.label1.Text = "Pattern";
            // 
            // btnOpen
            // 
            this.btnOpen.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOpen.Image = ((System.Drawing.Image)(resources.GetObject("btnOpen.Image")));
            this.btnOpen.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOpen.Location = new System.Drawing.Point(188, 107);
            this.btnOpen.Margin = new System.Windows.Forms.Padding(4);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(128, 52);
            this.btnOpen.TabIndex = 4;
            this.btnOpen.Text = "File...";
            this.btnOpen.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnOpen.UseVisualStyleBackColor = true;
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // bw
            // 
            this.bw.WorkerReportsProgress = true;
            this.bw.WorkerSupportsCancellation = true;
            this.bw.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bw_DoWork);
            this.bw.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.bw_ProgressChanged);
            this.bw.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bw_RunWorkerCompleted);
            // 
            // txtErrors
            // 
            this.txtErrors.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtErrors.BackColor = System.Drawing.SystemColors.ScrollBar;
            this.txtErrors.Location = new System.Drawing.Point(21, 182);
            this.txtErrors.Margin = new System.Windows.Forms.Padding(4);
            this.txtErrors.Multiline = true;
            this.txtErrors.Name = "txtErrors";
            this.txtErrors.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtErrors.Size = new System.Drawing.Size(484, 498);
            this.txtErrors.TabIndex = 5;
            // 
            // chkOneLineAtATime
            // 
            this.chkOneLineAtATime.AutoSize = true;
            this.chkOneLineAtATime.Location = new System.Drawing.Point(349, 122);
            this.chkOneLineAtATime.Name = "chkOneLineAtATime";
            this.chkOneLineAtATime.Size = new System.Drawing.Size(141, 21);
            this.chkOneLineAtATime.TabIndex = 6;
            this.chkOneLineAtATime.Text = "One line at a time";
            this.chkOneLineAtATime.UseVisualStyleBackColor = true;
            this.chkOneLineAtATime.CheckedChanged += new System.EventHandler(this.chkOneLineAtATime_CheckedChanged);
            // 
            // chkValidatorStopAtFirstError
            // 
            this.chkValidatorStopAtFirstError.AutoSize = true;
            this.chkValidatorStopAtFirstError.Location = new System.Drawing.Point(20, 122);
            this.chkValidatorStopAtFirstError.Name = "chkValidatorStopAtFirstError";
            this.chkValidatorStopAtFirstError.Size = new System.Drawing.Size(137, 21);
            this.chkValidatorStopAtFirstError.TabIndex = 7;
            this.chkValidatorStopAtFirstError.Text = "Stop at first error";
            this.chkValidatorStopAtFirstError.UseVisualStyleBackColor = true;
            // 
            // frmValidator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(523, 695);
            this.Controls.Add(this.chkValidatorStopAtFirstError);
            this.Controls.Add(this.chkOneLineAtATime);
            this.Controls.Add(this.txtErrors);
            this.Controls.Add(this.btnOpen);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtPattern);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "frmValidator";
            this.Text = "Validate JSON file";
            this.Load += new System.EventHandler(this.frmValidator_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox txtPattern;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.OpenFileDialog ofdOpen;
        private System.Windows.Forms.Button btnOpen;
        private System.ComponentModel.BackgroundWorker bw;
        private System.Windows.Forms.TextBox txtErrors;
        private System.Windows.Forms.CheckBox chkOneLineAtATime;
        private System.Windows.Forms.CheckBox chkValidatorStopAtFirstError;
    }
}
