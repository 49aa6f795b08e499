/*
 * Publishes the application in projectRoot as the next version of its own package. The constructor
 * fills the form's text boxes from the package summary already there. Publish packs every file
 * under projectRoot into PackageUpdates\<v>\Package.zip, leaving out the running executable and
 * the PackageUpdates tree. It then writes that version's Summary.txt and rewrites the package-wide
 * Summary.txt with CurrentVersion set to v. Both summaries are made of param pairs, the form that
 * getParamFromSummary reads back. The browse button only chooses the icon path that Publish
 * copies.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ionic.Zip;

namespace UpdateServer
{
    /// <summary>
    /// Creator mode: publishes the application in projectRoot as the next version of the package
    /// in that same folder.
    /// </summary>
    public partial class UpdateCreator : Form
    {
        /// <summary>
        /// Set once by the constructor; every path that Publish reads or writes is built from it.
        /// </summary>
        string projectRoot = "";

        #region Constructors
        public UpdateCreator(string projectRoot)
        {
            InitializeComponent();
            this.projectRoot = projectRoot;

            // The fields start from the package already published here, if any.
            string summary = CommonFunctions.getProjectSumamry(projectRoot);
            titleTB.Text = CommonFunctions.getParamFromSummary(summary, Args.ApplicationTitle, "");
            appIdTB.Text = CommonFunctions.getParamFromSummary(summary, Args.AppID, "");
            companyTB.Text = CommonFunctions.getParamFromSummary(summary, Args.Company, "");
            aboutTB.Text = CommonFunctions.getParamFromSummary(summary, Args.About, "");
            defaultExeTB.Text = CommonFunctions.getParamFromSummary(summary, Args.DefaultExe, "");
            whatsNewTB.Text = CommonFunctions.getParamFromSummary(summary, Args.WhatsNew, "");
        }
        #endregion

        /// <summary>
        /// Adds the files of projectRoot as version currentversion + 1 and returns that version.
        /// </summary>
        public int Publish()
        {
            string summary = CommonFunctions.getProjectSumamry(projectRoot);
            // A missing CurrentVersion reads as "0", so the first publish makes version 1; a
            // summary holding 3 makes version 4. A non-numeric value makes Convert.ToInt32 throw
            // before anything is written.
            int v = Convert.ToInt32(CommonFunctions.getParamFromSummary(summary, Args.CurrentVersion, "0")) + 1;
            CommonFunctions.Log("UpdateCreator", CommonFunctions.LogType.Info, "Publishing version " + v);

            // Under Mono the package files are single names with backslashes in the root; on
            // Windows they lie in the PackageUpdates folder.
            string exe = Path.GetFullPath(Application.ExecutablePath);
            // The paths are made relative by cutting off projectRoot and any leading separator,
            // which works with or without a trailing separator: with root C:\app, C:\app\bin\a.dll
            // becomes bin\a.dll. Earlier versions' output is then dropped under both separator
            // forms.
            string[] files = Directory.GetFiles(projectRoot, "*", SearchOption.AllDirectories)
                .Where(f => Path.GetFullPath(f) != exe)
                .Select(f => f.Substring(projectRoot.Length).TrimStart(Path.DirectorySeparatorChar))
                .Where(f => !f.StartsWith("PackageUpdates\\") && !f.StartsWith("PackageUpdates" + Path.DirectorySeparatorChar))
                .ToArray();

            // For v = 4 this is projectRoot\PackageUpdates\4\Package.zip; the next line creates
            // its folder, because Save needs it to exist.
            string zipPath = Path.Combine(projectRoot, "PackageUpdates\\" + v + "\\Package.zip");
            Directory.CreateDirectory(Path.GetDirectoryName(zipPath));
            using (ZipFile zip = new ZipFile())
            {
                // Each file goes into the archive under its relative folder, and a file in the
                // root goes under "", so extracting into an installation root rebuilds the same
                // tree.
                foreach (string file in files)
                    zip.AddFile(Path.Combine(projectRoot, file), Path.GetDirectoryName(file));
                zip.Save(zipPath);
            }

            // The same date stamps both summaries, as PublishedOn and LastUpdated.
            string now = DateTime.Now.ToString("yyyy-MM-dd");
            string whatsNew = string.Join(Nouns.LineBreak, whatsNewTB.Lines);
            // Bytes become megabytes rounded to two places, so a zip of 1,572,864 bytes is
            // recorded as 1.5MB.
            double size = Math.Round(new FileInfo(zipPath).Length / 1024.0 / 1024.0, 2);
            // Holds only what belongs to this version: size, date, what's new and the execution
            // commands typed for it.
            File.WriteAllText(Path.Combine(projectRoot, "PackageUpdates\\" + v + "\\Summary.txt"), string.Join(Nouns.LineBreak,
                param(Args.UpdateSize, size.ToString() + "MB"),
                param(Args.PublishedOn, now),
                param(Args.WhatsNew, whatsNew),
                param(Args.ExecutionComs, string.Join(Nouns.LineBreak, commandsTB.Lines))));

            // Replaced as a whole, so a field left empty in the form is written empty.
            // CurrentVersion = v makes the next Publish produce v + 1.
            File.WriteAllText(Path.Combine(projectRoot, "PackageUpdates\\Summary.txt"), string.Join(Nouns.LineBreak,
                param(Args.AppID, appIdTB.Text),
                param(Args.ApplicationTitle, titleTB.Text),
                param(Args.Company, companyTB.Text),
                param(Args.About, string.Join(Nouns.LineBreak, aboutTB.Lines)),
                param(Args.WhatsNew, whatsNew),
                param(Args.CurrentVersion, v.ToString()),
                param(Args.LastUpdated, now),
                param(Args.DefaultExe, defaultExeTB.Text)));

            // With no icon chosen, the Icon.png already in the package stays; a chosen one
            // overwrites it.
            if (iconTB.Text != "")
                File.Copy(iconTB.Text, Path.Combine(projectRoot, "PackageUpdates\\Icon.png"), true);

            return v;
        }

        /// <summary>
        /// One parameter of a summary, as CommonFunctions.getParamFromSummary reads it.
        /// </summary>
        static string param(string key, string value)
        {
            // Key "k" with value "1" gives "<k>1</k>"; the value is not escaped.
            return "<" + key + ">" + value + "</" + key + ">";
        }

        private void publishB_Click(object sender, EventArgs e)
        {
            // Runs on the UI thread, so the form is unresponsive until the zip and both summaries
            // are written.
            int v = Publish();
            MessageBox.Show(this, "Version " + v + " published", Text);
        }

        private void browseB_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Filter = "PNG images|*.png|All files|*.*";
                if (ofd.ShowDialog(this) == DialogResult.OK)
                    iconTB.Text = ofd.FileName;
            }
        }
    }
}
