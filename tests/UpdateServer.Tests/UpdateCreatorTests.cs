/*
 * Fills in the fields of an UpdateCreator form over a small application folder and calls Publish.
 * It then reads back the project summary, the version summary, the icon and the zip entries that
 * were written. The second test publishes twice over the same folder. It checks that a new creator
 * reloads the saved fields, that the version number goes up, that each version keeps its own
 * notes, and that version 2 holds the whole tree with the changed file.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using Ionic.Zip;
using Xunit;

namespace UpdateServer.Tests
{
    public class UpdateCreatorTests
    {
        /// <summary>
        /// "--" stands for a missing tag, so an assertion that a value is not "--" only checks that
        /// the tag exists.
        /// </summary>
        static string Param(string summary, string key)
        {
            return CommonFunctions.getParamFromSummary(summary, key, "--");
        }

        /// <summary>
        /// Lists file entries only, sorted by name. The zip library gives names with forward
        /// slashes, so docs/readme.txt appears in that form.
        /// </summary>
        static string[] Entries(string root, int v)
        {
            using (ZipFile zip = ZipFile.Read(Path.Combine(root, "PackageUpdates\\" + v + "\\Package.zip")))
                return zip.Entries.Where(e => !e.IsDirectory).Select(e => e.FileName).OrderBy(n => n).ToArray();
        }

        /// <summary>
        /// One file at the top and one in a subfolder, so a test can see whether nested files are
        /// packed.
        /// </summary>
        static string NewApp()
        {
            string root = TestPackage.NewFolder();
            File.WriteAllText(Path.Combine(root, "app.txt"), "one");
            Directory.CreateDirectory(Path.Combine(root, "docs"));
            File.WriteAllText(Path.Combine(root, "docs", "readme.txt"), "read me");
            return root;
        }

        [Fact]
        public void PublishWritesTheFirstVersion()
        {
            string root = NewApp();
            string icon = Path.Combine(TestPackage.NewFolder(), "icon.png");
            using (Bitmap bmp = new Bitmap(4, 4))
                bmp.Save(icon, System.Drawing.Imaging.ImageFormat.Png);

            UpdateCreator creator = new UpdateCreator(root);
            creator.titleTB.Text = "Demo App";
            creator.appIdTB.Text = "demo";
            creator.companyTB.Text = "Tests Ltd";
            creator.aboutTB.Text = "About demo";
            creator.defaultExeTB.Text = "app.txt";
            creator.iconTB.Text = icon;
            creator.whatsNewTB.Text = "first";
            // The commands box holds one command per CRLF-separated line.
            creator.commandsTB.Text = "Shortcut|app.txt|Demo\r\nExecute|Open|docs\\readme.txt";
            // Publish returns the number of the version it wrote, and 1 for a folder with no
            // earlier versions.
            Assert.Equal(1, creator.Publish());

            string summary = CommonFunctions.getProjectSumamry(root);
            Assert.Equal("demo", Param(summary, Args.AppID));
            Assert.Equal("Demo App", Param(summary, Args.ApplicationTitle));
            Assert.Equal("Tests Ltd", Param(summary, Args.Company));
            Assert.Equal("About demo", Param(summary, Args.About));
            Assert.Equal("first", Param(summary, Args.WhatsNew));
            Assert.Equal("1", Param(summary, Args.CurrentVersion));
            Assert.Equal("app.txt", Param(summary, Args.DefaultExe));
            // The date is not compared, because it depends on when the test runs.
            Assert.NotEqual("--", Param(summary, Args.LastUpdated));

            string v1 = CommonFunctions.getUpdateSummary(root, 1);
            Assert.EndsWith("MB", Param(v1, Args.UpdateSize));
            Assert.NotEqual("--", Param(v1, Args.PublishedOn));
            Assert.Equal("first", Param(v1, Args.WhatsNew));
            // The stored commands have Nouns.LineBreak in place of the CRLF that was typed.
            Assert.Equal("Shortcut|app.txt|Demo" + Nouns.LineBreak + "Execute|Open|docs\\readme.txt", Param(v1, Args.ExecutionComs));

            // The icon chosen through iconTB is copied into the package, where getIcon can find
            // it.
            Assert.NotNull(CommonFunctions.getIcon(root));
            Assert.Equal(new[] { "app.txt", "docs/readme.txt" }, Entries(root, 1));
        }

        [Fact]
        public void SecondPublishAddsVersionTwo()
        {
            string root = NewApp();
            UpdateCreator first = new UpdateCreator(root);
            first.titleTB.Text = "Demo App";
            first.appIdTB.Text = "demo";
            first.whatsNewTB.Text = "first";
            first.Publish();

            File.WriteAllText(Path.Combine(root, "app.txt"), "two");
            // A new creator over the same folder fills its fields from the saved summary, so only
            // the notes are set before publishing again.
            UpdateCreator second = new UpdateCreator(root);
            Assert.Equal("Demo App", second.titleTB.Text);
            Assert.Equal("demo", second.appIdTB.Text);
            second.whatsNewTB.Text = "second";
            Assert.Equal(2, second.Publish());

            string summary = CommonFunctions.getProjectSumamry(root);
            Assert.Equal("2", Param(summary, Args.CurrentVersion));
            Assert.Equal("second", Param(summary, Args.WhatsNew));
            Assert.Equal("first", Param(CommonFunctions.getUpdateSummary(root, 1), Args.WhatsNew));
            Assert.Equal("second", Param(CommonFunctions.getUpdateSummary(root, 2), Args.WhatsNew));
            // Version 2 holds every file, not only the changed app.txt.
            Assert.Equal(new[] { "app.txt", "docs/readme.txt" }, Entries(root, 2));
            using (ZipFile zip = ZipFile.Read(Path.Combine(root, "PackageUpdates\\2\\Package.zip")))
            using (StreamReader r = new StreamReader(zip["app.txt"].OpenReader()))
                Assert.Equal("two", r.ReadToEnd());
        }
    }
}
