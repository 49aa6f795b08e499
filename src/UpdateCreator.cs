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
            int v = Convert.ToInt32(CommonFunctions.getParamFromSummary(summary, Args.CurrentVersion, "0")) + 1;
            CommonFunctions.Log("UpdateCreator", CommonFunctions.LogType.Info, "Publishing version " + v);

            // Under Mono the package files are single names with backslashes in the root; on
            // Windows they lie in the PackageUpdates folder.
            string exe = Path.GetFullPath(Application.ExecutablePath);
            string[] files = Directory.GetFiles(projectRoot, "*", SearchOption.AllDirectories)
                .Where(f => Path.GetFullPath(f) != exe)
                .Select(f => f.Substring(projectRoot.Length).TrimStart(Path.DirectorySeparatorChar))
                .Where(f => !f.StartsWith("PackageUpdates\\") && !f.StartsWith("PackageUpdates" + Path.DirectorySeparatorChar))
                .ToArray();

            string zipPath = Path.Combine(projectRoot, "PackageUpdates\\" + v + "\\Package.zip");
            Directory.CreateDirectory(Path.GetDirectoryName(zipPath));
            using (ZipFile zip = new ZipFile())
            {
                foreach (string file in files)
                    zip.AddFile(Path.Combine(projectRoot, file), Path.GetDirectoryName(file));
                zip.Save(zipPath);
            }

            string now = DateTime.Now.ToString("yyyy-MM-dd");
            double size = Math.Round(new FileInfo(zipPath).Length / 1024.0 / 1024.0, 2);
            File.WriteAllText(Path.Combine(projectRoot, "PackageUpdates\\" + v + "\\Summary.txt"),
                "<" + Args.UpdateSize + ">" + size.ToString() + "MB</" + Args.UpdateSize + ">" + Nouns.LineBreak +
                "<" + Args.PublishedOn + ">" + now + "</" + Args.PublishedOn + ">" + Nouns.LineBreak +
                "<" + Args.WhatsNew + ">" + string.Join(Nouns.LineBreak, whatsNewTB.Lines) + "</" + Args.WhatsNew + ">" + Nouns.LineBreak +
                "<" + Args.ExecutionComs + ">" + string.Join(Nouns.LineBreak, commandsTB.Lines) + "</" + Args.ExecutionComs + ">");

            File.WriteAllText(Path.Combine(projectRoot, "PackageUpdates\\Summary.txt"),
                "<" + Args.AppID + ">" + appIdTB.Text + "</" + Args.AppID + ">" + Nouns.LineBreak +
                "<" + Args.ApplicationTitle + ">" + titleTB.Text + "</" + Args.ApplicationTitle + ">" + Nouns.LineBreak +
                "<" + Args.Company + ">" + companyTB.Text + "</" + Args.Company + ">" + Nouns.LineBreak +
                "<" + Args.About + ">" + string.Join(Nouns.LineBreak, aboutTB.Lines) + "</" + Args.About + ">" + Nouns.LineBreak +
                "<" + Args.WhatsNew + ">" + string.Join(Nouns.LineBreak, whatsNewTB.Lines) + "</" + Args.WhatsNew + ">" + Nouns.LineBreak +
                "<" + Args.CurrentVersion + ">" + v + "</" + Args.CurrentVersion + ">" + Nouns.LineBreak +
                "<" + Args.LastUpdated + ">" + now + "</" + Args.LastUpdated + ">" + Nouns.LineBreak +
                "<" + Args.DefaultExe + ">" + defaultExeTB.Text + "</" + Args.DefaultExe + ">");

            if (iconTB.Text != "")
                File.Copy(iconTB.Text, Path.Combine(projectRoot, "PackageUpdates\\Icon.png"), true);

            return v;
        }

        private void publishB_Click(object sender, EventArgs e)
        {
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
