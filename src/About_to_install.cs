/*
 * Loads the update summaries for every version newer than the installed one on a background
 * thread. It shows each version's publish date and release notes in a read-only text box while a
 * progress bar advances. Each summary is stored in InputArgs, and the summed sizes go under
 * Args.InstallationSize for later steps. Next stays disabled while loading and is re-enabled only
 * when a newer version exists.
 */
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Policy;
using System.Windows.Forms;

namespace UpdateServer
{
    public class About_to_install : WizardStep
    {
        #region Constructors
        public About_to_install()
        {
            InitializeComponent();

            ChangeGoToNext(true);
        }
        #endregion
        private void About_to_install_ParentChanged(object sender, EventArgs e)
        {
            // The designer starts the box at "--" to mark that nothing has loaded yet. Clearing it
            // at once makes every later parent change return here, so the summaries are fetched at
            // most once per instance.
            if (whatsNewB.Text != "--") return;
            whatsNewB.Text = "";
            if (Parent == null) return;
            ChangeGoToNext(false);

            // The summaries are fetched off the UI thread, so every control change below goes
            // through Invoke.
            new System.Threading.Thread(() =>
            {
                //getting the project summary
                string projectSummary = CommonFunctions.getProjectSumamry(InputArgs[Args.ProjectRoot]);

                // Both version values must parse as 16-bit integers.
                int curVersion = Convert.ToInt16(InputArgs[Args.CurrentVersion]);
                int latestVersion = Convert.ToInt16(InputArgs[Args.LatestVersion]);

                List<string> summaries = new List<string>();
                double installationSize = 0;
                // Walks from newest to oldest. With current 2 and latest 5 it visits 5, 4 and 3;
                // when latest is not above current the loop does not run and the branch below
                // reports why.
                for (int i = latestVersion; i >= curVersion + 1; i--)
                {
                    string uSummary = CommonFunctions.getUpdateSummary(InputArgs[Args.ProjectRoot], i);

                    // InputArgs is a Dictionary, so Add throws if this version's key is already
                    // present.
                    InputArgs.Add(Args.vSummary[i], uSummary);

                    summaries.Add(uSummary);

                    string size = CommonFunctions.getParamFromSummary(uSummary, Args.UpdateSize, "0MB");
                    // The size must look like "12.5MB", and a version without one counts as 0MB. The
                    // number before "MB" is parsed with the current culture.
                    size = size.Substring(0, size.IndexOf("MB"));
                    installationSize += Convert.ToDouble(size);

                    try
                    {
                        Invoke(new Action(() =>
                        {
                            // Invoke blocks until the lambda runs, so i is still the current
                            // version here. With current 2 and latest 5, versions 5, 4 and 3 give
                            // 0, 33 and 66 percent.
                            busyPB.Value = (int)(((double)(i - latestVersion) / (curVersion - latestVersion)) * 100.0);
                            whatsNewB.Text += "Version " + i.ToString() + "\r\n";
                            whatsNewB.Text += "Published on: " + CommonFunctions.getParamFromSummary(uSummary, Args.PublishedOn, "--") + "\r\n";
                            whatsNewB.Text += "\r\nRelease Notes:\r\n" + CommonFunctions.getParamFromSummary(uSummary, Args.WhatsNew, "--") + "\r\n";
                            whatsNewB.Text += "\r\n------------------------------------\r\n\r\n";
                        }));
                    }
                    catch { }
                }
                if (!(curVersion < latestVersion))
                {
                    Invoke(new Action(() =>
                    {
                        // A positive current version with nothing newer means an up-to-date
                        // install, while 0 is read as no installation data.
                        if (curVersion > 0)
                            whatsNewB.Text = "It seems like the latest version of this package is already installed";
                        else
                            whatsNewB.Text = "Error: No installation data was found for this installation";
                        ChangeGoToNext(false);
                    }));
                }
                else
                {
                    Invoke(new Action(() =>
                    {
                        busyPB.Visible = false;
                    }));

                    InputArgs.Add(Args.InstallationSize, installationSize.ToString());
                    ChangeGoToNext(true);
                }
            }).Start();
        }
        public override bool CanGoBack { get { return false; } }
        #region Designer Generated Code
        private System.ComponentModel.IContainer components = null;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private System.Windows.Forms.TextBox whatsNewB;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ProgressBar busyPB;
        private void InitializeComponent()
        {
            this.whatsNewB = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.busyPB = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // whatsNewB
            // 
            this.whatsNewB.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.whatsNewB.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.whatsNewB.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.whatsNewB.Location = new System.Drawing.Point(137, 3);
            this.whatsNewB.Multiline = true;
            this.whatsNewB.Name = "whatsNewB";
            this.whatsNewB.ReadOnly = true;
            this.whatsNewB.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.whatsNewB.Size = new System.Drawing.Size(362, 172);
            this.whatsNewB.TabIndex = 22;
            this.whatsNewB.Text = "--";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(7, 3);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(124, 16);
            this.label5.TabIndex = 21;
            this.label5.Text = "About the package:";
            // 
            // busyPB
            // 
            this.busyPB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.busyPB.Location = new System.Drawing.Point(0, 168);
            this.busyPB.Name = "busyPB";
            this.busyPB.Size = new System.Drawing.Size(483, 10);
            this.busyPB.TabIndex = 23;
            // 
            // About_to_install
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.busyPB);
            this.Controls.Add(this.whatsNewB);
            this.Controls.Add(this.label5);
            this.Name = "About_to_install";
            this.Size = new System.Drawing.Size(502, 178);
            this.ParentChanged += new System.EventHandler(this.About_to_install_ParentChanged);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
