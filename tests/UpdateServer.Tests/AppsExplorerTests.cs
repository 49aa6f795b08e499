/*
 * xUnit tests open an AppsExplorer on a search key and check which AppIcon controls end up
 * visible. Packages are written with the TestPackage helpers into a fresh folder, a subfolder, or
 * the startup folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace UpdateServer.Tests
{
    public class AppsExplorerTests
    {
        static AppIcon[] shownApps(string searchKey)
        {
            AppsExplorer explorer = new AppsExplorer(searchKey, "thread");
            explorer.Show();
            AppIcon[] apps = explorer.Controls[0].Controls.OfType<AppIcon>().ToArray();
            // The loop pumps messages for at least 1 s (until minus 9 s), then until every icon
            // has a title, giving up 10 s after the start.
            DateTime until = DateTime.Now.AddSeconds(10);
            // Details are filled, then OnDetailsUpdated is raised: give it a moment after the title.
            while ((apps.Any(a => a.Title == "") || DateTime.Now < until.AddSeconds(-9)) && DateTime.Now < until)
                Application.DoEvents();
            // Icons that the search hides stay in Controls, so only visible ones count as shown.
            return apps.Where(a => a.Visible).ToArray();
        }

        [Fact]
        public void PackageRootShowsThatPackageAlone()
        {
            string root = TestPackage.Write("expone", 1);
            Assert.Equal(new[] { root }, shownApps(root).Select(a => a.projectRoot));
        }

        [Fact]
        public void PackageWithoutVersionIsShownAsVersionMinusOne()
        {
            string root = TestPackage.Write("expnover", 1);
            string summary = Path.Combine(root, "PackageUpdates\\Summary.txt");
            // Deleting the currentversion element leaves a package with no version at all.
            File.WriteAllText(summary, File.ReadAllText(summary).Replace("<currentversion>1</currentversion>", ""));
            AppIcon app = shownApps(root).Single();
            Assert.True(app.Enabled);
            Assert.Equal(-1, app.latestVersion);
        }

        [Fact]
        public void FolderShowsThePackagesInItsSubfolders()
        {
            string folder = TestPackage.NewFolder();
            TestPackage.Write("expa", 1, "", Directory.CreateDirectory(Path.Combine(folder, "a")).FullName);
            TestPackage.Write("expb", 2, "", Directory.CreateDirectory(Path.Combine(folder, "b")).FullName);
            Directory.CreateDirectory(Path.Combine(folder, "no package"));
            // The ids are sorted because the order of the icons is not part of what is checked;
            // "no package" holds no summary and must not show.
            Assert.Equal(new[] { "expa", "expb" }, shownApps(folder).Select(a => a.AppID).OrderBy(id => id));
        }

        [Fact]
        public void WordsPickPackagesOfTheCatalogueByIdOrTitle()
        {
            // The catalogue is PackagesRoot, "." of the startup folder where the setting is missing.
            string red = Path.Combine(Application.StartupPath, "expred");
            string blue = Path.Combine(Application.StartupPath, "expblue");
            try
            {
                TestPackage.Write("expred", 1, "", Directory.CreateDirectory(red).FullName);
                TestPackage.Write("expblue", 1, "", Directory.CreateDirectory(blue).FullName);
                // Matching ignores case ("BLUE" finds expblue) and accepts several words ("expred
                // app"). An empty key shows both packages of the startup folder.
                Assert.Equal(new[] { "expblue" }, shownApps("BLUE").Select(a => a.AppID));
                Assert.Equal(new[] { "expred" }, shownApps("expred app").Select(a => a.AppID));
                Assert.Equal(2, shownApps("").Length);
                Assert.Empty(shownApps("nothing matches"));
            }
            finally
            {
                // Runs even after a failed assertion, so the startup folder is left without the
                // two test packages.
                Directory.Delete(red, true);
                Directory.Delete(blue, true);
            }
        }
    }
}
