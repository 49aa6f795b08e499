/*
 * Lets the user pick the parent folder for the install, shows the space the package needs, and
 * keeps the wizard's Next button and the InstallationRoot argument in step with the chosen folder.
 * The final target is the typed folder followed by projNamedirL, which holds a backslash and the
 * application title. Every edit, browse result or default fill goes through checkCanGoNext, which
 * checks the folder with IsValidPath and only then stores the combined path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace UpdateServer
{
    public class InstallationLocation : WizardStep
    {
        private System.Windows.Forms.Label installationLocL;
        private System.Windows.Forms.TextBox rootTB;
        private System.Windows.Forms.Label projNamedirL;
        private System.Windows.Forms.Button browseB;

        // The System.ComponentModel.IContainer object is used to manage the resources associated with the user control.
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label sizeRequireL;

        // Components Used:
        FolderBrowserDialog fbd = new FolderBrowserDialog(); // Browse folder dialoge;
        public InstallationLocation()
        {
            // Required to initialise the components (see designer code below).
            InitializeComponent();
        }
        private void InstallationLocation_Load(object sender, EventArgs e)
        {
            
        }

        public void checkCanGoNext()
        {
            // Backslashes are trimmed from both ends before the title is added, so "C:\Program
            // Files\" and "C:\Program Files" both give "C:\Program Files\MyApp" when the title is
            // MyApp.
            string dest = rootTB.Text.Trim(new[] { '\\' }) + projNamedirL.Text;

            if (!dest.Contains(":"))
                ChangeGoToNext(false);

            // The old root is removed first, so the key is absent whenever the folder is invalid,
            // and the Add below cannot meet a duplicate key.
            if (InputArgs.ContainsKey(Args.InstallationRoot))
                InputArgs.Remove(Args.InstallationRoot);

            // The typed folder is checked, not the combined path, and the outcome decides the Next
            // button.
            if (IsValidPath(rootTB.Text))
            {
                ChangeGoToNext(true);
                InputArgs.Add(Args.InstallationRoot, dest);
            }
            else 
                ChangeGoToNext(false);
        }

        // -------------------------------------

        private bool IsValidPath(string path)
        {
            // The text must hold at least a drive root such as "C:\"; anything shorter fails.
            if (path.Length < 3)
                return false;

            var  driveCheck =
                                new Regex(@"^[a-zA-Z]:\\$");
            if (!driveCheck.IsMatch(path.Substring(0, 3)))
                return false;

            string strTheseAreInvalidFileNameChars = new string(Path.GetInvalidPathChars());
           // Colon, slash, question mark, asterisk and quote are refused after the drive part as
           // well, so "C:\a:b" fails.
           strTheseAreInvalidFileNameChars += ":/?*\"";

            Regex containsABadCharacter =
              new Regex("[" + Regex.Escape(strTheseAreInvalidFileNameChars) + "]");

            // Only the part after the drive root is searched, which leaves the colon in "C:\"
            // allowed.
            if (containsABadCharacter.IsMatch(path.Substring(3, path.Length - 3)))
                return false;

            DirectoryInfo di = new DirectoryInfo(Path.GetFullPath(path));

            return true;


        }

        private void InstallationLocation_ParentChanged(object sender, EventArgs e)
        {
            // This condition prevents the method call upon first class initialisation in the parent page, before we can add the controls to it.
            if (Parent == null)
                return;


            if (InputArgs[Args.InstallationType] == Nouns.InstallationType_Update)
            {
                installationLocL.Text = "Working directory";
            }

            // Fills {0} with the size. Once filled, the placeholder is gone, so later
            // ParentChanged calls leave the text as it is.
            sizeRequireL.Text = string.Format(sizeRequireL.Text, InputArgs[Args.InstallationSize]);
            projNamedirL.Text = "\\" + InputArgs[Args.ApplicationTitle];
            // A default is filled only when the box is empty, so coming back to this page keeps
            // the user's choice.
            if (rootTB.Text == "")
            {
                // An all-users install defaults to Program Files; otherwise it defaults to the
                // user's Personal folder.
                if (InputArgs[Args.UserAccess] == Nouns.UserAccess_Multiple)
                          rootTB.Text = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                else rootTB.Text = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                checkCanGoNext();

            }
        }
        // -----------------------
        private void rootTB_TextChanged(object sender, EventArgs e)
        {
            checkCanGoNext();
        }
            
        // ---------------------
        private void browseB_Click(object sender, EventArgs e)
        {
           
            fbd.SelectedPath = rootTB.Text;
            // The dialog opens at the current folder. On OK the chosen path replaces the text, and
            // rootTB_TextChanged checks it again.
            if (fbd.ShowDialog() == DialogResult.OK)
            {
                rootTB.Text = fbd.SelectedPath;
            }
            
        }
        // ---------------------------
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
                fbd.Dispose();

           // contributing components are child controls in this class
           // which are disposed by the container class when it is disposed. 
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.browseB = new System.Windows.Forms.Button();
            this.rootTB = new System.Windows.Forms.TextBox();
            this.projNamedirL = new System.Windows.Forms.Label();
            this.sizeRequireL = new System.Windows.Forms.Label();
            this.installationLocL = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // browseB
            // 
            this.browseB.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.browseB.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.browseB.Location = new System.Drawing.Point(48, 147);
            this.browseB.Name = "browseB";
            this.browseB.Size = new System.Drawing.Size(87, 27);
            this.browseB.TabIndex = 17;
            this.browseB.Text = "Browse";
            this.browseB.UseVisualStyleBackColor = true;
            this.browseB.Click += new System.EventHandler(this.browseB_Click);
            // 
            // rootTB
            // 
            this.rootTB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.rootTB.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rootTB.Location = new System.Drawing.Point(48, 106);
            this.rootTB.Name = "rootTB";
            this.rootTB.Size = new System.Drawing.Size(219, 26);
            this.rootTB.TabIndex = 16;
            this.rootTB.TextChanged += new System.EventHandler(this.rootTB_TextChanged);
            // 
            // projNamedirL
            // 
            this.projNamedirL.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.projNamedirL.AutoSize = true;
            this.projNamedirL.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.projNamedirL.Location = new System.Drawing.Point(273, 112);
            this.projNamedirL.Name = "projNamedirL";
            this.projNamedirL.Size = new System.Drawing.Size(65, 20);
            this.projNamedirL.TabIndex = 15;
            this.projNamedirL.Text = "\\projLoc";
            // 
            // sizeRequireL
            // 
            this.sizeRequireL.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.sizeRequireL.AutoSize = true;
            this.sizeRequireL.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sizeRequireL.Location = new System.Drawing.Point(44, 33);
            this.sizeRequireL.Name = "sizeRequireL";
            this.sizeRequireL.Size = new System.Drawing.Size(385, 20);
            this.sizeRequireL.TabIndex = 15;
            this.sizeRequireL.Text = "The package would require {0} MBs on your computer";
            // 
            // installationLocL
            // 
            this.installationLocL.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.installationLocL.AutoSize = true;
            this.installationLocL.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.installationLocL.Location = new System.Drawing.Point(44, 70);
            this.installationLocL.Name = "installationLocL";
            this.installationLocL.Size = new System.Drawing.Size(155, 20);
            this.installationLocL.TabIndex = 15;
            this.installationLocL.Text = "Installation Location:";
            // 
            // InstallationLocation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.browseB);
            this.Controls.Add(this.rootTB);
            this.Controls.Add(this.projNamedirL);
            this.Controls.Add(this.sizeRequireL);
            this.Controls.Add(this.installationLocL);
            this.Name = "InstallationLocation";
            this.Size = new System.Drawing.Size(506, 201);
            this.Load += new System.EventHandler(this.InstallationLocation_Load);
            this.ParentChanged += new System.EventHandler(this.InstallationLocation_ParentChanged);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

    }
}
