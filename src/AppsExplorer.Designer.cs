namespace UpdateServer
{
    partial class AppsExplorer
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
            this.appsFLP = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // appsFLP
            // 
            this.appsFLP.AutoScroll = true;
            this.appsFLP.Dock = System.Windows.Forms.DockStyle.Fill;
            this.appsFLP.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.appsFLP.Location = new System.Drawing.Point(0, 0);
            this.appsFLP.Name = "appsFLP";
            this.appsFLP.Size = new System.Drawing.Size(744, 521);
            this.appsFLP.TabIndex = 0;
            this.appsFLP.WrapContents = false;
            // 
            // AppsExplorer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(744, 521);
            this.Controls.Add(this.appsFLP);
            this.Name = "AppsExplorer";
            this.Text = "Packages";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.FlowLayoutPanel appsFLP;
    }
}
