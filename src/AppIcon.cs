/*
 * Shows one package as a panel with its title, publisher, version, release notes and an install
 * button, and runs the install, repair, update, offline-package and uninstall actions for it.
 * refreshAll reads the project summary and icon on a worker thread, then runs showDetails on the
 * UI thread. showDetails fills the fields and calls UpdateInstallButtonText, which uses the
 * registry and the installed Summary.txt to choose the button text and menu. Menu handlers open an
 * Installer dialog bound to this control or start an uninstaller, then refresh again. Each refresh
 * replaces AllReady and sets it when it ends, so InvokeOfflineInstallation and
 * InvokeUninstallation act only after details are loaded.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Drawing;
using System.Threading;
using Microsoft.Win32;

namespace UpdateServer
{
    public partial class AppIcon : UserControl
    {
        /// <summary>
        /// Filled by refreshAll from the project summary; each field read through
        /// getParamFromSummary falls back to "--" when its key is absent.
        /// </summary>
        public string Title = "";
        public string About = "";
        public string Company = "";
        public string whatsNew = "";
        public string AppID = "";
        public string ProjectSummary = "";

        /// <summary>
        /// True when the install key was found under HKEY_LOCAL_MACHINE rather than the current
        /// user's hive; it decides whether the uninstaller runs elevated.
        /// </summary>
        public bool InstalledByAdmin = false;

        public string LastUpdated { get; set; } = "";
        public string InstallationType = Nouns.Unknown;

        public string projectRoot = "";
        public string updateRoot = "";

        /// <summary>
        /// -1 when neither CurrentVersion nor Version in the summary parses as a short; a
        /// curVersion of 0 means nothing is installed, or a repair or offline package is being
        /// prepared.
        /// </summary>
        public int latestVersion { get; set; } = -1;
        public int curVersion { get; set; } = 0;

        /// <summary>
        /// "thread" runs the uninstaller inside this process; any other value launches this
        /// executable again with command-line arguments.
        /// </summary>
        public string externalProcessMode = "";

        public Image Icon;

        public event EventHandler OnDetailsUpdated;

        /// <summary>
        /// Log prefix; for example, a Title of Foo gives "AppIcon.[Foo]".
        /// </summary>
        public string Tag { get { return "AppIcon.[" + Title + "]"; } }

        ManualResetEvent AllReady = new ManualResetEvent(false);
        public AppIcon()
        {
            
            InitializeComponent();
        }
               
        /// <summary>
        /// Starts loading details at once; projectRoot is passed to the summary and icon lookups.
        /// </summary>
        public AppIcon(string projectRoot, string externalProcesses)
        {
            InitializeComponent();
            this.externalProcessMode = externalProcesses;
            this.projectRoot = projectRoot;
            refreshAll();
        }

        /// <summary>
        /// Starts a fresh refresh and blocks until it finishes, then takes the same path as the
        /// Install menu item.
        /// </summary>
        public void InvokeOfflineInstallation()
        {
            CommonFunctions.Log(Tag, CommonFunctions.LogType.Info, "InvokeOfflineInstallation");
            refreshAll();
            AllReady.WaitOne();
            installToolStripMenuItem_Click(this, new EventArgs());
        }

        /// <summary>
        /// Waits for whichever refresh is current without starting one, so AppID, updateRoot and
        /// InstalledByAdmin are loaded before uninstalling.
        /// </summary>
        internal void InvokeUninstallation()
        {
            CommonFunctions.Log(Tag, CommonFunctions.LogType.Info, "InvokeUninstallation");
            AllReady.WaitOne();
            uninstallToolStripMenuItem_Click(this, new EventArgs());
        }

        private void packImageP_MouseClick(object sender, MouseEventArgs e)
        {
            // The hand cursor is set only by UpdateInstallButtonText, when the installed copy is
            // current and its default executable exists; with any other cursor a click does
            // nothing.
            if (packImageP.Cursor == Cursors.Hand)
            {
                if(CommonFunctions.getParamFromSummary(ProjectSummary, Args.DefaultExe, Nouns.Unknown)!= Nouns.Unknown)
                {

                    string defaultExe = CommonFunctions.getParamFromSummary(ProjectSummary, Args.DefaultExe, Nouns.Unknown);

                    if (defaultExe != Nouns.Unknown)
                    {
                        Process defaultExeProc = new Process();
                        // The DefaultExe entry is taken as a path relative to the install
                        // directory.
                        defaultExeProc.StartInfo = CommonFunctions.programStartInfo(Path.Combine(updateRoot, defaultExe), "", updateRoot);
                        defaultExeProc.Start();
                    }

                }
                else
                {
                    // Without a DefaultExe entry, the install directory is opened in Explorer
                    // instead.
                    Process.Start("explorer.exe", updateRoot);
                }
            }
        }
     
        /// <summary>
        /// Shared by the Install, Repair and Update items and by InvokeOfflineInstallation; Repair
        /// differs only in resetting curVersion to 0 before the dialog opens.
        /// </summary>
        private void installToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CommonFunctions.Log(Tag, CommonFunctions.LogType.Debug, "Installation begins");
            if (sender == repairToolStripMenuItem)
            {
                curVersion = 0;
            }

            Installer installer = new Installer();
            installer.app = this;
            installer.StartPosition = FormStartPosition.CenterParent;
            
            try
            {
                // When the control or its container has no parent yet, the null dereference is
                // swallowed and the property stays unset.
                installer.PackageExplorerForm = this.Parent.Parent;
            }
            catch { }
            // Modal, so the refresh below runs only after the installer closes, and is skipped
            // when the control has no parent.
            installer.ShowDialog(this);

            if (this.Parent != null) refreshAll();
        }

        private void uninstallToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Button2 makes No the default, so pressing Enter cancels.
            if (MessageBox.Show("You are about to uninstall " + Title + " completely from your computer. Any user file created in the installation directory will also be DELETED in this process. \r\n\r\n Do you want to continue?",
                "Uninstalling " + Title, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                CommonFunctions.Log(Tag, CommonFunctions.LogType.Info, "Uninstalling");
                // In thread mode the uninstaller runs in this process and no refresh follows.
                if (externalProcessMode == "thread")
                    new Thread(() => {
                        Uninstaller uninstaller = new Uninstaller();
                        uninstaller.Run(AppID, updateRoot, InstalledByAdmin);
                    }).Start();
                else
                {
                    Process p = new Process();
                    // Relaunches this executable in uninstall mode with the app id, the admin flag
                    // and the install root, quoted so paths with spaces survive.
                    p.StartInfo = CommonFunctions.programStartInfo(Application.ExecutablePath, "mode uninstall appid " + AppID + " adminmode " + (InstalledByAdmin ? "true" : "false") + " isntallationroot \"" + updateRoot + "\"");
                    // runas requests elevation, which the shell honours only with UseShellExecute
                    // set on the next line.
                    if (InstalledByAdmin) p.StartInfo.Verb = "runas";
                    p.StartInfo.UseShellExecute = true;
                    p.Start();
                    // Blocks the UI thread until the uninstall process ends, so the refresh
                    // afterwards sees its result.
                    p.WaitForExit();

                    if (this.Parent != null) refreshAll();
                }
            }  
        }

        private void installCMS_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
          
        }

        /// <summary>
        /// Shared by both Make Offline Installer items; curVersion 0 and the MakePackage type are
        /// set before the dialog opens.
        /// </summary>
        private void redistributeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            curVersion = 0;
            Installer installer = new Installer();
            installer.app = this;
            installer.StartPosition = FormStartPosition.CenterParent;
            installer.PackageExplorerForm = this.Parent.Parent;
            this.InstallationType = Nouns.InstallationType_MakePackage;
            installer.ShowDialog(this);

            if (this.Parent != null) refreshAll();
        }

        /// <summary>
        /// Looks for the install key first under HKEY_LOCAL_MACHINE Classes, then under the current
        /// user; the hive where it is found sets InstalledByAdmin.
        /// </summary>
        public void UpdateInstallButtonText()
        {
            RegistryKey rk = Registry.LocalMachine;
            rk = rk.OpenSubKey(@"Software\Classes\RENROTOR UpdateServer\" + AppID, RegistryKeyPermissionCheck.ReadSubTree);
            if(rk == null)
            {
                rk = Registry.CurrentUser;
                rk = rk.OpenSubKey(@"Software\RENROTOR UpdateServer\" + AppID);
                InstalledByAdmin = false;
            }
            else
            {
                InstalledByAdmin = true;
            }

            // No key in either hive: the app counts as not installed, with version 0 and the
            // install menu.
            if (rk == null)
            {
                installB.Text = "Install";
                curVersion = 0;
                installB.ContextMenuStrip = installCMS;
                packImageP.Cursor = Cursors.Default;
                this.InstallationType = Nouns.InstallationType_Install;
            }
            else
            {
                this.InstallationType = Nouns.InstallationType_Update;
                try
                {
                    // A missing Path value, a missing Summary.txt or a non-numeric CurrentVersion
                    // (its default is "--") all throw into the outer catch, which treats the app
                    // as not installed; updateRoot keeps the path if it was already assigned.
                    string installedDir = rk.GetValue("Path").ToString();
                    updateRoot = installedDir;

                    string summary = File.ReadAllText(Path.Combine(installedDir, "PackageUpdates\\Summary.txt"));
                    string currentVersion = CommonFunctions.getParamFromSummary(summary, Args.CurrentVersion, "--");
                    curVersion = int.Parse(currentVersion);

                    try
                    {
                        // For example, latestVersion 5 and curVersion 3 give "Update from v3 to
                        // v5"; equal versions, or a latestVersion of -1, fall through to Modify.
                        if (latestVersion > curVersion)
                        {
                            installB.Text = "Update or modify";
                            updateToolStripMenuItem.Text = "Update from v" + curVersion.ToString() + " to v" + latestVersion.ToString();
                            updateToolStripMenuItem.Enabled = true;
                        }
                        else
                        {
                            updateToolStripMenuItem.Enabled = false;
                            installB.Text = "Modify";
                            string defaultExe = CommonFunctions.getParamFromSummary(ProjectSummary, Args.DefaultExe, Nouns.Unknown);
                            if (defaultExe != Nouns.Unknown)
                            {
                                if (File.Exists(Path.Combine(updateRoot, defaultExe)))
                                {
                                    // Launching from the icon is enabled only when the default
                                    // executable is present in the install directory.
                                    packImageP.Cursor = Cursors.Hand;
                                }
                            }
                        }
                        installB.ContextMenuStrip = uninstallCMS;
                    }
                    catch
                    {
                        
                    }
                    
                }
                catch
                {
                    this.InstallationType = Nouns.InstallationType_Install;
                    curVersion = 0;
                    installB.ContextMenuStrip = installCMS;
                    installB.Text = "Install";
                    packImageP.Cursor = Cursors.Default;
                }
                // rk is closed on both the success and fallback paths; the not-found path has no
                // key to close.
                rk.Close();
            }          
        }

        private void installB_Click(object sender, EventArgs e)
        {
            // Opens whichever menu is current just below the button, in this control's
            // coordinates, so a left click shows the same menu as a right click.
            installB.ContextMenuStrip.Show(this, new Point(installB.Left, installB.Top + installB.Height));
        }
        private void refreshAll()
        {
            // Each refresh has its own event, so a wait covers the latest refresh and not an
            // earlier one that ends first.
            ManualResetEvent ready = AllReady = new ManualResetEvent(false);
            try
            {
                // Setting Enabled from a thread other than the control's may throw
                // InvalidOperationException, which is ignored here.
                this.Enabled = false;
            }
            catch (InvalidOperationException) { }
            new Thread(() => {
                // Process-wide setting made before the summary and icon are fetched.
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12 | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls;
                string summary = "";

                try
                {
                    summary = CommonFunctions.getProjectSumamry(projectRoot);
                }
                catch
                {
                    // On failure ProjectSummary stays empty, so showDetails returns early: the
                    // labels keep "--" and the control stays disabled, but ready is still set.
                    installB.Enabled = false;
                }

                ProjectSummary = summary;
                Image img = CommonFunctions.getIcon(projectRoot);

                Action showDetails = () => {
                    if (ProjectSummary == "")
                        return;


                    Icon = img;

                    AppID = CommonFunctions.getParamFromSummary(summary, Args.AppID, "--");
                    Title = CommonFunctions.getParamFromSummary(summary, Args.ApplicationTitle, "--");
                    Company = CommonFunctions.getParamFromSummary(summary, Args.Company, "--");
                    About = CommonFunctions.getParamFromSummary(summary, Args.About, "--");
                    whatsNew = CommonFunctions.getParamFromSummary(summary, Args.WhatsNew, "--");
                    short version;
                    // CurrentVersion is tried first, then Version, then "--", which fails to parse
                    // and gives -1; a value above 32767 also gives -1.
                    latestVersion = short.TryParse(CommonFunctions.getParamFromSummary(summary, Args.CurrentVersion, CommonFunctions.getParamFromSummary(summary, Args.Version, "--")), out version) ? version : -1;
                    LastUpdated = CommonFunctions.getParamFromSummary(summary, Args.LastUpdated, "--");
                    // An exception from a control update leaves the later fields unset but still
                    // lets OnDetailsUpdated fire.
                    try
                    {
                        // Resets to the install menu first; UpdateInstallButtonText, which needs
                        // AppID and latestVersion from above, switches it when the app is
                        // installed.
                        installB.ContextMenuStrip = installCMS;
                        UpdateInstallButtonText();
                        packImageP.BackgroundImage = img;
                        statusPB.Visible = false;
                        titleL.Text = Title;
                        publisherL.Text = Company;
                        versionL.Text = latestVersion.ToString();
                        lastUpdatedL.Text = LastUpdated;
                        aboutL.Text = About;
                        whatsNewB.Text = whatsNew;
                        this.Enabled = true;
                    }                    
                    catch (InvalidOperationException)
                    {
                    }
                    catch(ArgumentException)
                    {
                    }

                    // Not raised when the summary is empty.
                    OnDetailsUpdated?.Invoke(this, new EventArgs());
                };
                while (true)
                {
                    // A control outside any container with a rooted projectRoot runs showDetails
                    // directly on this worker thread instead of waiting for a handle.
                    if(Path.IsPathRooted(projectRoot) && Parent == null)
                    {
                        showDetails();
                        ready.Set();
                        return;
                    }
                    try
                    {
                        // Mono runs Invoke on this thread while the control has no handle of its
                        // own, where .NET throws: the loop waits for the handle either way.
                        if (!IsHandleCreated) throw new InvalidOperationException();
                        Invoke(showDetails);
                    }
                    catch (InvalidOperationException)
                    {
                        // Retries every 30 ms until there is a handle to Invoke on.
                        Thread.Sleep(30);
                        continue;
                    }
                    // An error inside showDetails ends this refresh like a finished one.
                    catch { }

                    // Set once showDetails has finished or failed, releasing any caller blocked on
                    // this refresh.
                    ready.Set();
                    return;
                }
            }).Start();
        }
    }
}
