/*
 * Drives the installer wizard on the UI thread. A package is written, an AppIcon loads it, and the
 * Next button is clicked through each step panel while the message loop is pumped, since the steps
 * post their work back through Invoke. The test then checks the extracted file and the per-user
 * registry key. A second test checks that a version summary with no update size still lets the
 * first step finish. A third checks which step lists getSteps returns for the update and
 * make-package types.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace UpdateServer.Tests
{
    public class InstallerTests
    {
        /// <summary>
        /// Pumps the message loop, which the steps' Invoke calls need, until done holds.
        /// </summary>
        static void pumpUntil(Func<bool> done, int seconds = 30)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!done())
            {
                // Fails the test once the limit passes, so a step that never finishes cannot hang
                // the run; the default is 30 seconds.
                Assert.True(sw.Elapsed.TotalSeconds < seconds, "timed out");
                // Invoke calls from worker threads run only while messages are processed, so
                // without this loop done() would never change.
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        static T find<T>(Control form, string name) where T : Control
        {
            // Searches child controls at every depth. It takes the first match and throws if no
            // control has that name.
            return (T)form.Controls.Find(name, true)[0];
        }

        [Fact]
        public void WizardInstallsPackageInThreadMode()
        {
            // A fresh id for each run keeps its registry keys and folder name apart from those of
            // earlier or concurrent runs.
            string appId = "wiz" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string root = TestPackage.Write(appId, 2);
            // The working directory is changed below and must be put back in finally, or later
            // tests would resolve relative paths against the deleted folder.
            string oldDir = Directory.GetCurrentDirectory();
            // C:\Apps typed in the location step is a folder of that name in the working directory.
            string work = TestPackage.NewFolder();
            Directory.SetCurrentDirectory(work);
            try
            {
                AppIcon app = new AppIcon(root, "thread");
                // The details are read on a worker thread; the control is enabled when they are all in.
                pumpUntil(() => app.Enabled);
                Assert.Equal(Nouns.InstallationType_Install, app.InstallationType);

                Installer installer = new Installer();
                installer.app = app;
                installer.Show();
                Button next = find<Button>(installer, "nextB");
                Panel stepP = find<Panel>(installer, "stepP");

                // The first step waits for its data before it enables Next, so the test pumps the
                // loop until then.
                Assert.IsType<About_to_install>(stepP.Controls[0]);
                pumpUntil(() => next.Enabled);
                next.PerformClick();
                Assert.IsType<InstallationType>(stepP.Controls[0]);
                next.PerformClick();
                Assert.IsType<InstallationLocation>(stepP.Controls[0]);
                // The location step keeps Next off until a root is entered, and the assignment to
                // rootTB turns it on.
                Assert.False(next.Enabled);
                find<TextBox>(installer, "rootTB").Text = "C:\\Apps";
                Assert.True(next.Enabled);
                next.PerformClick();
                Assert.IsType<AdminInstallerClient>(stepP.Controls[0]);
                // With no additional installations, ExecutableOptionsStep moves on by itself.
                pumpUntil(() => stepP.Controls[0] is InstallationCompleteStep, 60);
                Assert.Equal("Finish", next.Text);
                next.PerformClick();
                pumpUntil(() => !installer.Visible);

                // The installed folder is the typed root plus the application title, which
                // TestPackage writes as "<appId> App".
                string folder = "C:\\Apps\\" + appId + " App";
                // Both versions are extracted in order, so app.txt holds the text from version 2.
                Assert.Equal("version 2", File.ReadAllText(Path.Combine(work, folder, "app.txt")));
                using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(@"Software\RENROTOR UpdateServer\" + appId))
                    Assert.Equal(folder, rk.GetValue("Path"));
            }
            finally
            {
                // Cleanup runs even when an assertion fails. Keys are removed first, then the
                // working directory is restored before the folders are deleted.
                TestPackage.DeleteKeys(appId);
                Directory.SetCurrentDirectory(oldDir);
                Directory.Delete(work, true);
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void VersionWithoutUpdateSizeCountsAsNoMegabytes()
        {
            string root = TestPackage.Write("nosize", 1);
            string summary = Path.Combine(root, "PackageUpdates\\1\\Summary.txt");
            // The tag is rebuilt with 0.5.ToString() so it matches the culture-formatted text that
            // TestPackage wrote. Replacing it removes the update size from version 1.
            File.WriteAllText(summary, File.ReadAllText(summary).Replace("<updatesize>" + 0.5.ToString() + "MB</updatesize>", ""));
            AppIcon app = new AppIcon(root, "thread");
            pumpUntil(() => app.Enabled);

            Installer installer = new Installer();
            installer.app = app;
            installer.Show();
            pumpUntil(() => find<Button>(installer, "nextB").Enabled);
            // Reaching this line shows the missing size did not stop the first step from filling
            // in the version button.
            Assert.StartsWith("Version 1", find<Control>(installer, "whatsNewB").Text);
            installer.Close();
            Directory.Delete(root, true);
        }

        [Fact]
        public void UpdateAndMakePackageHaveTheirSteps()
        {
            // An update needs no type or location steps, and making a package skips only the type
            // step; the order is checked as well as the members.
            Assert.Equal(new[] { typeof(About_to_install), typeof(AdminInstallerClient),
                typeof(ExecutableOptionsStep), typeof(InstallationCompleteStep) },
                Installer.getSteps(Nouns.InstallationType_Update).Select(s => s.GetType()));
            Assert.Equal(new[] { typeof(About_to_install), typeof(InstallationLocation), typeof(AdminInstallerClient),
                typeof(ExecutableOptionsStep), typeof(InstallationCompleteStep) },
                Installer.getSteps(Nouns.InstallationType_MakePackage).Select(s => s.GetType()));
        }
    }
}
