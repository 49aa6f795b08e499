/*
 * Hands the installation to a separate server reached over TCP on the local machine, port 5095,
 * and then watches it. On entry it asks for status and starts the server if it does not answer,
 * either as a thread or as this executable with "mode server". If the reply is neither empty nor
 * "Ready", it kills other processes with the same name and asks again. Once Ready, it sends every
 * InputArgs pair in a "begin" command and polls with a 100 ms UI timer for status, step and
 * overall progress. An "end" reply carries key/value pairs that are merged back into InputArgs
 * before the wizard moves on.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace UpdateServer
{
    public class AdminInstallerClient : WizardStep
    {
        #region Objects
        ProgressAnalyzer ProgressAnalyzer;
        #endregion
        #region Constructors
        public AdminInstallerClient()
        {
            InitializeComponent();
        }
        #endregion
        #region Overrides
        private void label5_Click(object sender, EventArgs e)
        {

        }

        public override bool CanAbort() { return false; }
        public override void Abort()
        {
            // Tells the server to stop the installation; the reply is ignored.
            ProcessCom("end", InputArgs);
        }
        public override bool CanGoBack { get { return false; } }
        #endregion
        #region Server Communication
        /// <summary>
        /// Opens a new connection for every command and returns the raw reply, or "" when no
        /// connection succeeds after all retries. With the default of 10 that is up to 11 attempts,
        /// 500 ms apart.
        /// </summary>
        public static string ProcessCom(string com, Dictionary<string, string> InputArgs,
            bool startServerIfNotResponding = false, int retries = 10)
        {
            Socket cSocket = null;
            try
            {
                cSocket = new Socket(AddressFamily.InterNetwork,
                                                            SocketType.Stream,
                                                            ProtocolType.Tcp);
                IPAddress ipAd = new IPAddress(new byte[] { 127, 0, 0, 1 });
                int port = 5095;
                IPEndPoint remoteEP = new IPEndPoint(ipAd, port);
                cSocket.Connect(remoteEP);
            }
            catch
            {
                cSocket?.Close();
                if (startServerIfNotResponding)
                {
                    try
                    {
                        // A missing "externalprocessmode" key throws into the empty catch below,
                        // so no server is started and only the retries follow.
                        if (InputArgs["externalprocessmode"] == "thread")
                            new System.Threading.Thread(() =>
                            {
                                new UpdateServer_TCP().Run();
                            }).Start();
                        else
                        {
                            System.Diagnostics.Process P = new System.Diagnostics.Process();
                            P.StartInfo = CommonFunctions.programStartInfo(
                                Application.ExecutablePath, "mode server");
                            // The "runas" verb asks Windows for elevation, and it needs
                            // UseShellExecute set to true.
                            if (InputArgs[Args.UserAccess] == Nouns.UserAccess_Multiple)
                                P.StartInfo.Verb = "runas";
                            P.StartInfo.UseShellExecute = true;
                            P.Start();
                        }
                    }
                    catch { }
                }
                // Gives a freshly started server time to listen before the next connect. The
                // retries only connect, so a slow server is started once.
                System.Threading.Thread.Sleep(500);
                if (retries > 0)
                    return ProcessCom(com, InputArgs, false, retries - 1);
                else
                    return "";
            }
            NetworkStream NS = new NetworkStream(cSocket);
            // The command is sent as UTF-8 with no terminator. The reply is read byte by byte
            // until a ';', which stays in the returned string, or until the stream closes.
            byte[] BA = new UTF8Encoding().GetBytes(com);
            cSocket.Send(BA);
            // A read that waits longer than 1000 ms throws, and the catch below ends the reply
            // with whatever bytes arrived.
            NS.ReadTimeout = 1000;
            List<byte> lbResult = new List<byte>();
            do
            {
                try
                {
                    int nextByte = NS.ReadByte();
                    if (nextByte >= 0)
                    {
                        lbResult.Add((byte)nextByte);
                        if (nextByte == ';')
                            break;
                    }
                    else break;
                }
                catch
                {
                    break;
                }
            } while (true);
            string sResult = new UTF8Encoding().GetString(lbResult.ToArray());
            cSocket.Close();
            return sResult;
        }
        #endregion
        #region Events
        private void AdminInstallerClient_ParentChanged(object sender, EventArgs e)
        {
            if (Parent == null) return;

            // A fresh analyzer is created each time the step is shown, so time estimates start
            // from this run's progress only.
            ProgressAnalyzer = new ProgressAnalyzer();
            ChangeGoToNext(false);

            new System.Threading.Thread(() =>
            {
                Invoke(new Action(() => { statusL.Text = "Starting the installation server"; }));
                // This call is the only one allowed to start the server. An empty reply means it
                // stayed unreachable through every retry.
                string r = ProcessCom("status", InputArgs, true);
                // A non-empty reply other than "Ready" means some other instance holds the server.
                // Every other process running this executable is killed, and status is asked
                // again.
                if (!string.IsNullOrEmpty(r) && r != "Ready")
                {
                    foreach (System.Diagnostics.Process p in
                        System.Diagnostics.Process.GetProcessesByName(Path.GetFileNameWithoutExtension(
                            Assembly.GetEntryAssembly().Location)))
                    {
                        if (p.Id != System.Diagnostics.Process.GetCurrentProcess().Id)
                        {
                            // An elevated server refuses; the status asked below then finds it
                            // still busy.
                            try { p.Kill(); }
                            catch (System.ComponentModel.Win32Exception) { }
                        }
                    }
                    r = ProcessCom("status", InputArgs, true);
                }
                // This also covers an empty reply. The user is told, and Next is enabled so the
                // wizard can be left.
                if (r != "Ready")
                {
                    Invoke(new Action(() => {
                        MessageBox.Show("There was a problem processing this installation package which could not be solved. The process must abort now.");
                        statusL.Text = "Installtion failed";
                        ChangeGoToNext(true);
                    }));
                }
                else
                {
                    // Each pair becomes key, Nouns.Equal, value, Nouns.Comma, so "a"→"1" and
                    // "b"→"2" give "begin a{Equal}1{Comma}b{Equal}2{Comma}". Keys and values must
                    // not contain either separator.
                    string inputsTosend = "begin ";

                    foreach (string key in InputArgs.Keys)
                    {
                        inputsTosend += key + Nouns.Equal + InputArgs[key] + Nouns.Comma;
                    }
                    ProcessCom(inputsTosend, InputArgs);
                    Invoke(new Action(() => {
                        // The timer is built inside Invoke so that it ticks on the UI thread. It
                        // is not stored anywhere, so the tick handler reaches it only through
                        // sender.
                        Timer t = new Timer(); t.Interval = 100; t.Tick += Timer_Tick; t.Enabled = true;
                    }));
                }
            }).Start();
        }

        /// <summary>
        /// Set on each tick and cleared only after a full progress update. A tick that comes while
        /// a poll is still running does nothing. The end and failure paths never clear it, so
        /// polling stays stopped.
        /// </summary>
        bool inTimer = false;
        private void Timer_Tick(object sender, EventArgs e)
        {
            if (inTimer) return;
            inTimer = true;
            new System.Threading.Thread(() =>
            {
                string status = ProcessCom("status", InputArgs);

                // Any reply starting with "end" or "failed" finishes polling; the prefix decides
                // which message is shown.
                if (status.StartsWith("end") || status.StartsWith("failed"))
                {
                    ChangeGoToNext(true);
                    Invoke(new Action(() =>
                    {
                        ((Timer)sender).Enabled = false;
                        overallProgPB.Value = 0;
                        overallProgPB.Style = ProgressBarStyle.Blocks;
                        stepProgPB.Value = 0;
                        stepProgPB.Style = ProgressBarStyle.Blocks;
                        if (status.StartsWith("end"))
                        {
                            statusL.Text = "Installation finished successfully";
                            progL.Text = "100";
                        }
                        else
                        {
                            statusL.Text = "Installation could not finish properly. Try re-installing the application";
                            progL.Text = "0";
                        }

                        if (status.StartsWith("end"))
                        {
                            Dictionary<string, string> OIA = new Dictionary<string, string>();
                            // Splits once at the first space, then on Nouns.Comma dropping empty
                            // entries, then each piece on Nouns.Equal. An "end" reply therefore
                            // needs a space after the word, every piece needs the Equal separator,
                            // and no key may repeat, since OIA.Add throws on duplicates.
                            string[] pairs = status.Split(new char[] { ' ' }, 2)[1].Split(
                                new string[] { Nouns.Comma },
                                StringSplitOptions.RemoveEmptyEntries);

                            foreach (string p in pairs)
                            {
                                string[] pair = p.Split(new string[] { Nouns.Equal },
                                    StringSplitOptions.None);
                                OIA.Add(pair[0], pair[1]);
                            }


                            foreach (string key in OIA.Keys)
                            {
                                // Server values overwrite existing InputArgs entries and add new
                                // ones.
                                InputArgs[key] = OIA[key];
                            }

                        }

                        // The shown outcome text is saved so later steps can report it.
                        // ForceNextStep then advances the wizard.
                        InputArgs[Args.InstallationResult] = statusL.Text;
                        ForceNextStep();
                    }));
                }
                else
                {
                    // A lowercase "ready" during polling is treated as a failure, the server is
                    // told to end and polling stops.
                    if (status == "ready")
                    {
                        ProcessCom("end", InputArgs);
                        Invoke(new Action(() => {
                            ((Timer)sender).Enabled = false;
                            MessageBox.Show("There was a problem processing this installation which cannot be solved. The process must abort now.");
                            statusL.Text = "Installtion failed";
                            ChangeGoToNext(true);
                        }));
                        return;
                    }
                    // Each query opens its own connection, so every tick makes four round trips.
                    string overAllProg = ProcessCom("overall prog", InputArgs);
                    string stepProg = ProcessCom("step prog", InputArgs);
                    string timeRemaining = ProcessCom("time remaining", InputArgs);
                    try
                    {
                        Invoke(new Action(() => {

                            // When status came back "" (server unreachable), the label was set
                            // empty on the previous tick, so the failure is reported one tick
                            // later, once, and polling stops.
                            if (statusL.Text == "")
                            {
                                ((Timer)sender).Enabled = false;
                                MessageBox.Show("There was a problem processing this installation which cannot be solved. The process must abort now.");
                                statusL.Text = "Installtion failed";
                                ChangeGoToNext(true);
                                return;
                            }

                            try
                            {
                                // Text that does not parse as a number, or a value outside the
                                // bar's range, throws. The bar then switches to Marquee instead of
                                // showing a wrong value.
                                overallProgPB.Value = Convert.ToInt16(overAllProg);
                                overallProgPB.Style = ProgressBarStyle.Blocks;
                            }
                            catch { overallProgPB.Style = ProgressBarStyle.Marquee; }

                            try
                            {
                                stepProgPB.Value = Convert.ToInt16(stepProg);
                                stepProgPB.Style = ProgressBarStyle.Blocks;
                            }
                            catch { stepProgPB.Style = ProgressBarStyle.Marquee; }
                            timeRemainingL.Text = timeRemaining;

                            try { progL.Text = Convert.ToInt16(overAllProg).ToString(); }
                            catch { progL.Text = "0"; }

                            // The analyzer is fed overall percent on each successful parse. Its
                            // text then replaces the server's time remaining shown just above.
                            try { ProgressAnalyzer.update(Convert.ToInt16(overAllProg)); }
                            catch { }

                            timeRemainingL.Text = ProgressAnalyzer.ToString();

                            statusL.Text = status;
                            // Clearing the flag here, on the UI thread after the labels are set,
                            // lets the next tick start a new poll.
                            inTimer = false;
                        }));
                    }
                    catch { }
                }
            }).Start();
        }
        #endregion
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
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ProgressBar stepProgPB;
        private System.Windows.Forms.ProgressBar overallProgPB;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label statusL;
        private System.Windows.Forms.Label progL;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label timeRemainingL;
        private void InitializeComponent()
        {
            this.label7 = new System.Windows.Forms.Label();
            this.stepProgPB = new System.Windows.Forms.ProgressBar();
            this.overallProgPB = new System.Windows.Forms.ProgressBar();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.statusL = new System.Windows.Forms.Label();
            this.progL = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.timeRemainingL = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label7
            // 
            this.label7.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.label7.Location = new System.Drawing.Point(40, 35);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(60, 20);
            this.label7.TabIndex = 16;
            this.label7.Text = "Status:";
            // 
            // stepProgPB
            // 
            this.stepProgPB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.stepProgPB.Location = new System.Drawing.Point(44, 115);
            this.stepProgPB.Name = "stepProgPB";
            this.stepProgPB.Size = new System.Drawing.Size(328, 10);
            this.stepProgPB.TabIndex = 17;
            // 
            // overallProgPB
            // 
            this.overallProgPB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.overallProgPB.Location = new System.Drawing.Point(44, 157);
            this.overallProgPB.Name = "overallProgPB";
            this.overallProgPB.Size = new System.Drawing.Size(328, 10);
            this.overallProgPB.TabIndex = 17;
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.label1.Location = new System.Drawing.Point(40, 90);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(97, 20);
            this.label1.TabIndex = 16;
            this.label1.Text = "Current step";
            // 
            // label2
            // 
            this.label2.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.label2.Location = new System.Drawing.Point(40, 132);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(57, 20);
            this.label2.TabIndex = 16;
            this.label2.Text = "Overall";
            // 
            // statusL
            // 
            this.statusL.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.statusL.AutoSize = true;
            this.statusL.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.statusL.Location = new System.Drawing.Point(40, 55);
            this.statusL.Name = "statusL";
            this.statusL.Size = new System.Drawing.Size(19, 20);
            this.statusL.TabIndex = 16;
            this.statusL.Text = "--";
            // 
            // progL
            // 
            this.progL.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.progL.Font = new System.Drawing.Font("Microsoft Sans Serif", 24F);
            this.progL.Location = new System.Drawing.Point(372, 138);
            this.progL.Name = "progL";
            this.progL.Size = new System.Drawing.Size(72, 34);
            this.progL.TabIndex = 16;
            this.progL.Text = "0";
            this.progL.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label5
            // 
            this.label5.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.label5.Location = new System.Drawing.Point(437, 154);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(18, 15);
            this.label5.TabIndex = 16;
            this.label5.Text = "%";
            this.label5.Click += new System.EventHandler(this.label5_Click);
            // 
            // timeRemainingL
            // 
            this.timeRemainingL.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.timeRemainingL.AutoSize = true;
            this.timeRemainingL.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.timeRemainingL.Location = new System.Drawing.Point(40, 209);
            this.timeRemainingL.Name = "timeRemainingL";
            this.timeRemainingL.Size = new System.Drawing.Size(19, 20);
            this.timeRemainingL.TabIndex = 16;
            this.timeRemainingL.Text = "--";
            // 
            // AdminInstallerClient
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label5);
            this.Controls.Add(this.overallProgPB);
            this.Controls.Add(this.stepProgPB);
            this.Controls.Add(this.progL);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.statusL);
            this.Controls.Add(this.timeRemainingL);
            this.Controls.Add(this.label7);
            this.Name = "AdminInstallerClient";
            this.Size = new System.Drawing.Size(468, 248);
            this.ParentChanged += new System.EventHandler(this.AdminInstallerClient_ParentChanged);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
