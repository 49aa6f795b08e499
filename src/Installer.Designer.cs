namespace UpdateServer
{
    partial class Installer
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
            this.stepP = new System.Windows.Forms.Panel();
            this.lineL = new System.Windows.Forms.Label();
            this.backB = new System.Windows.Forms.Button();
            this.nextB = new System.Windows.Forms.Button();
            this.cancelB = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // stepP
            // 
            this.stepP.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.stepP.Location = new System.Drawing.Point(0, 0);
            this.stepP.Name = "stepP";
            this.stepP.Size = new System.Drawing.Size(560, 280);
            this.stepP.TabIndex = 0;
            // 
            // lineL
            // 
            this.lineL.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lineL.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lineL.Location = new System.Drawing.Point(10, 284);
            this.lineL.Name = "lineL";
            this.lineL.Size = new System.Drawing.Size(540, 2);
            this.lineL.TabIndex = 1;
            // 
            // backB
            // 
            this.backB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.backB.Enabled = false;
            this.backB.Location = new System.Drawing.Point(286, 295);
            this.backB.Name = "backB";
            this.backB.Size = new System.Drawing.Size(80, 27);
            this.backB.TabIndex = 2;
            this.backB.Text = "Back";
            this.backB.UseVisualStyleBackColor = true;
            this.backB.Click += new System.EventHandler(this.backB_Click);
            // 
            // nextB
            // 
            this.nextB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.nextB.Enabled = false;
            this.nextB.Location = new System.Drawing.Point(372, 295);
            this.nextB.Name = "nextB";
            this.nextB.Size = new System.Drawing.Size(80, 27);
            this.nextB.TabIndex = 3;
            this.nextB.Text = "Next";
            this.nextB.UseVisualStyleBackColor = true;
            this.nextB.Click += new System.EventHandler(this.nextB_Click);
            // 
            // cancelB
            // 
            this.cancelB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelB.Location = new System.Drawing.Point(470, 295);
            this.cancelB.Name = "cancelB";
            this.cancelB.Size = new System.Drawing.Size(80, 27);
            this.cancelB.TabIndex = 4;
            this.cancelB.Text = "Cancel";
            this.cancelB.UseVisualStyleBackColor = true;
            this.cancelB.Click += new System.EventHandler(this.cancelB_Click);
            // 
            // Installer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(560, 332);
            this.Controls.Add(this.cancelB);
            this.Controls.Add(this.nextB);
            this.Controls.Add(this.backB);
            this.Controls.Add(this.lineL);
            this.Controls.Add(this.stepP);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Installer";
            this.Text = "Installer";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Installer_FormClosing);
            this.Load += new System.EventHandler(this.Installer_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel stepP;
        private System.Windows.Forms.Label lineL;
        private System.Windows.Forms.Button backB;
        private System.Windows.Forms.Button nextB;
        private System.Windows.Forms.Button cancelB;
    }
}
