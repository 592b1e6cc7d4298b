namespace LibraryCL
{
    partial class formProgressBar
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(formProgressBar));
            this.btnOK = new System.Windows.Forms.Button();
            this.labelFileInput1 = new System.Windows.Forms.Label();
            this.btnCANCEL = new System.Windows.Forms.Button();
            this.progressBarCLFile = new System.Windows.Forms.ProgressBar();
            this.textBoxCL = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Image = global::LibraryCL.Properties.Resources.ok;
            this.btnOK.Location = new System.Drawing.Point(434, 41);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(48, 48);
            this.btnOK.TabIndex = 3;
            this.btnOK.Tag = "btnOK";
            this.btnOK.Visible = false;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // labelFileInput1
            // 
            this.labelFileInput1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelFileInput1.Location = new System.Drawing.Point(10, 14);
            this.labelFileInput1.Name = "labelFileInput1";
            this.labelFileInput1.Size = new System.Drawing.Size(108, 15);
            this.labelFileInput1.TabIndex = 1;
            this.labelFileInput1.Text = "FileInput(NCL/CLF)";
            // 
            // btnCANCEL
            // 
            this.btnCANCEL.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCANCEL.Image = global::LibraryCL.Properties.Resources.cancel_b;
            this.btnCANCEL.Location = new System.Drawing.Point(10, 41);
            this.btnCANCEL.Name = "btnCANCEL";
            this.btnCANCEL.Size = new System.Drawing.Size(48, 48);
            this.btnCANCEL.TabIndex = 4;
            this.btnCANCEL.Tag = "btnCANCEL";
            this.btnCANCEL.Visible = false;
            this.btnCANCEL.Click += new System.EventHandler(this.btnCANCEL_Click);
            // 
            // progressBarCLFile
            // 
            this.progressBarCLFile.Location = new System.Drawing.Point(66, 62);
            this.progressBarCLFile.Name = "progressBarCLFile";
            this.progressBarCLFile.Size = new System.Drawing.Size(356, 23);
            this.progressBarCLFile.TabIndex = 5;
            // 
            // textBoxCL
            // 
            this.textBoxCL.AcceptsReturn = true;
            this.textBoxCL.Location = new System.Drawing.Point(124, 12);
            this.textBoxCL.Multiline = true;
            this.textBoxCL.Name = "textBoxCL";
            this.textBoxCL.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxCL.Size = new System.Drawing.Size(298, 33);
            this.textBoxCL.TabIndex = 2;
            // 
            // formProgressBar
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(490, 93);
            this.ControlBox = false;
            this.Controls.Add(this.textBoxCL);
            this.Controls.Add(this.progressBarCLFile);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.labelFileInput1);
            this.Controls.Add(this.btnCANCEL);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "formProgressBar";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Tool path loading";
            this.Activated += new System.EventHandler(this.formProgressBar_Activated);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        internal System.Windows.Forms.Button btnOK;
        internal System.Windows.Forms.Label labelFileInput1;
        internal System.Windows.Forms.Button btnCANCEL;
        internal System.Windows.Forms.ProgressBar progressBarCLFile;
        internal System.Windows.Forms.TextBox textBoxCL;
    }
}
