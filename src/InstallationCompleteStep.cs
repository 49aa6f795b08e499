/*
 * Builds the last wizard page from the update commands passed in through InputArgs and, when the
 * wizard ends, carries out the ones the user left ticked. On ParentChanged it parses the command
 * list and offers a check box for each follow-up it finds: an Open-type file command for the
 * readme, shortcut commands, a Default-type command to launch the app, or, in make-package mode, a
 * URL-type command to open the package folder. It then stacks those boxes under the heading. Abort
 * parses the same list again, runs the commands behind each ticked box in Controls, and then sends
 * "end" through AdminInstallerClient.ProcessCom. The three check box fields are created once and
 * shared, so their Checked state is what carries the user's choice from one method to the other.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace UpdateServer
{
    public class InstallationCompleteStep : WizardStep
    {
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.CheckBox checkBox1;

        // The System.ComponentModel.IContainer object is used to manage the resources associated with the user control.
        private System.ComponentModel.IContainer components = null;

        // Components Used:
        private CheckBox openAppCB = new CheckBox();
        private CheckBox readMeCB = new CheckBox();
        private CheckBox shortcutsCB = new CheckBox();


        public InstallationCompleteStep()
        {
            // Required to initialise the components (see designer code below).
            InitializeComponent();
        }
        /// <summary>
        /// Always false, so the wizard cannot step back from this page.
        /// </summary>
        public override bool CanGoBack
        {
            get
            {
                return false;
            }
        }
        // ---------------------------------------------------------------------------------

        private void InstallationCompleteStep_ParentChanged(object sender, EventArgs e)
        {
            // This condition prevents the method call upon first class initialisation in the parent page, before we can add the controls to it.
            if (Parent == null)
                return;

            // The heading starts as the installation result text; make-package mode overwrites it
            // further down.
            label7.Text = InputArgs[Args.InstallationResult];

            // Commands are separated by Nouns.LineBreak and blank entries are dropped; lines for
            // which UpdateCommand.Parse returns null are filtered out next.
            string[] coms = InputArgs[Args.ExecutionComs].Split(new[] { Nouns.LineBreak }, StringSplitOptions.RemoveEmptyEntries);

            List<UpdateCommand> updateComs =
                        coms.Select(str => UpdateCommand.Parse(str, InputArgs[Args.InstallationRoot])).ToList().FindAll(c => c != null);

            List<CheckBox> cbs = new List<CheckBox>(); // optional controls that will be shown

            readMeCB.Font = label7.Font;
            readMeCB.Text = "Open read me";
            shortcutsCB.Font = label7.Font;
            shortcutsCB.Text = "Create shortcuts";
            openAppCB.Font = label7.Font;
            openAppCB.Text = "Launch " + InputArgs[Args.ApplicationTitle] + " now";

            // An Open-type file command earns the readme box, and Abort later runs the last such
            // command.
            if (updateComs.FindAll(com => com is ExecuteFileCommand)
                          .Find(com => ((ExecuteFileCommand)com).ExecutionType == ExecuteFileCommand.ExeType.Open) != null)
                cbs.Add(readMeCB);

            if (updateComs.Find(com => com is MakeShortcutCommand) != null)
                cbs.Add(shortcutsCB);
            if (updateComs.FindAll(com => com is ExecuteFileCommand)
                          .Find(com => ((ExecuteFileCommand)com).ExecutionType == ExecuteFileCommand.ExeType.Default) != null)
                cbs.Add(openAppCB);

            // In make-package mode openAppCB is reused with a new caption, so the same box opens
            // the package directory instead of launching the app.
            if ( InputArgs[Args.InstallationType] == Nouns.InstallationType_MakePackage)
            {
                if (updateComs.FindAll(com => com is ExecuteFileCommand)
                          .Find(com => ((ExecuteFileCommand)com).ExecutionType == ExecuteFileCommand.ExeType.URL) != null)
                    cbs.Add(openAppCB);

                label7.Text = "Your installation package is ready";
                openAppCB.Text = "Open package directory";

            }
            

            for (int i = 0; i < cbs.Count; i++)
            {
                // The room left below the heading after reserving the heading's top margin again
                // at the bottom; it is recomputed for each box but gives the same value every
                // time.
                int availableVerticalRoom = this.Height - (label7.Top * 2) - label7.Height; // Space for controls.
                int verticalRoomBetweenControls = availableVerticalRoom - (cbs[i].Height * (cbs.Count + 1));


                    // Each box starts 10 pixels below the heading and moves down one step per
                    // index. For example, with the designer height of 240 and the heading at top
                    // 61 with height 20, the room is 240 - 122 - 20 = 98. With two boxes 24 pixels
                    // high, the gap is 98 - 72 = 26, so the boxes sit at 91 and 141.
                    cbs[i].Top = (label7.Top + label7.Height + 10) + i * (cbs[i].Height + verticalRoomBetweenControls);
                    cbs[i].Left = label7.Left;
                    // Every offered action starts ticked, so it runs unless the user clears it.
                    cbs[i].Checked = true;
                    cbs[i].Anchor = AnchorStyles.Left;
                    cbs[i].AutoSize = true;

                // Adding the box to Controls is what lets Abort see it; boxes that were never
                // offered are not in Controls, so their actions never run.
                this.Controls.Add(cbs[i]);

            }


        }
        // -------------------------------------------------------------------------------

        public override void Abort()
        {
            string[] coms = InputArgs[Args.ExecutionComs].Split(new[] { Nouns.LineBreak }, StringSplitOptions.RemoveEmptyEntries);

            List<UpdateCommand> updateComs =
                        coms.Select(str => UpdateCommand.Parse(str, InputArgs[Args.InstallationRoot])).ToList().FindAll(c => c != null);

            // Walks Controls rather than the fields, so only boxes that ParentChanged actually
            // added are acted on.
            foreach (Control cb in this.Controls)
            {
                if (cb == readMeCB)
                    if (((CheckBox)cb).Checked)
                    {
                        List<UpdateCommand> commands = updateComs.FindAll(com => com is ExecuteFileCommand)
                                              .FindAll(com => ((ExecuteFileCommand)com).ExecutionType == ExecuteFileCommand.ExeType.Open);

                        // Only the last Open-type command runs. The list cannot be empty here,
                        // because readMeCB is only added to Controls when at least one such
                        // command exists.
                        commands[commands.Count-1].ExecuteUpdate(InputArgs[Args.ProjectRoot], InputArgs[Args.InstallationRoot]);
                    }
                        
                
                if (cb == shortcutsCB)
                {
                    if (((CheckBox)cb).Checked)
                    {
                        List<UpdateCommand> commands = updateComs.FindAll(com => com is MakeShortcutCommand);

                        foreach (MakeShortcutCommand com in commands)
                        {
                            // Each shortcut command is not executed here; it is handed to
                            // AdminInstallerClient.ProcessCom as text with a "make shortcuts: "
                            // prefix.
                            AdminInstallerClient.ProcessCom("make shortcuts: "+com.ToString(), InputArgs, false);

                        }

                    }
                }

                if (cb == openAppCB)
                {
                    if (((CheckBox)cb).Checked)
                    {
                        // The same box runs URL-type commands when a package is being built and
                        // Default-type commands otherwise, matching the caption chosen in
                        // ParentChanged.
                        if (InputArgs[Args.InstallationType] == Nouns.InstallationType_MakePackage)
                        {
                            List<UpdateCommand> commands = updateComs.FindAll(com => com is ExecuteFileCommand)
                                              .FindAll(com => ((ExecuteFileCommand)com).ExecutionType == ExecuteFileCommand.ExeType.URL);

                            foreach (UpdateCommand com in commands)
                                com.ExecuteUpdate(InputArgs[Args.ProjectRoot], InputArgs[Args.InstallationRoot]);
                        }
                        else
                        {
                            List<UpdateCommand> commands = updateComs.FindAll(com => com is ExecuteFileCommand)
                                              .FindAll(com => ((ExecuteFileCommand)com).ExecutionType == ExecuteFileCommand.ExeType.Default);

                            
                            foreach (UpdateCommand com in commands)
                                com.ExecuteUpdate(InputArgs[Args.ProjectRoot], InputArgs[Args.InstallationRoot]);

                        }
                    }
                }

            }


            // Sent after all ticked actions have run, whichever boxes were shown.
            AdminInstallerClient.ProcessCom("end", InputArgs, false);

            
        }
        // ---------------------------------
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

           // contributing components are child controls in this class
           // which are disposed by the container class when it is disposed. 
            base.Dispose(disposing);
        }

        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        private void InitializeComponent()
        {
            this.label7 = new System.Windows.Forms.Label();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // label7
            // 
            this.label7.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.Location = new System.Drawing.Point(41, 61);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(204, 20);
            this.label7.TabIndex = 15;
            this.label7.Text = "The installation has finished";
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(-15, -15);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(80, 17);
            this.checkBox1.TabIndex = 16;
            this.checkBox1.Text = "checkBox1";
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // InstallationCompleteStep
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.label7);
            this.Name = "InstallationCompleteStep";
            this.Size = new System.Drawing.Size(511, 240);
            this.ParentChanged += new System.EventHandler(this.InstallationCompleteStep_ParentChanged);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
