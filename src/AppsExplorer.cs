using System;
using System.Configuration;
using System.IO;
using System.Windows.Forms;

namespace UpdateServer
{
    /// <summary>
    /// The main window of installer mode: one AppIcon for each package that the search key names.
    /// </summary>
    public partial class AppsExplorer : Form
    {
        string searchKey = "";

        public AppsExplorer(string searchKey, string externalProcessMode)
        {
            InitializeComponent();
            this.searchKey = searchKey;

            // A package root shows that package alone, a folder the packages in its subfolders, and
            // anything else the packages of the catalogue whose app ID or title holds the key.
            if (searchKey != "" && CommonFunctions.getProjectSumamry(searchKey) != "")
            {
                appsFLP.Controls.Add(new AppIcon(searchKey, externalProcessMode));
            }
            else if (Directory.Exists(searchKey))
            {
                addPackages(searchKey, externalProcessMode, false);
            }
            else
            {
                string packagesRoot = ConfigurationManager.AppSettings["PackagesRoot"] ?? ".";
                addPackages(Path.Combine(Application.StartupPath, packagesRoot), externalProcessMode, true);
            }
        }

        private void addPackages(string folder, string externalProcessMode, bool filter)
        {
            foreach (string root in Directory.GetDirectories(folder))
            {
                if (CommonFunctions.getProjectSumamry(root) == "")
                    continue;
                AppIcon app = new AppIcon(root, externalProcessMode);
                if (filter)
                {
                    app.OnDetailsUpdated += App_OnDetailsUpdated;
                    // The details may have been read before the handler was added.
                    if (app.AppID != "")
                        App_OnDetailsUpdated(app, new EventArgs());
                }
                appsFLP.Controls.Add(app);
            }
        }

        private void App_OnDetailsUpdated(object sender, EventArgs e)
        {
            AppIcon app = (AppIcon)sender;
            app.Visible = app.AppID.ToLower().Contains(searchKey.ToLower()) || app.Title.ToLower().Contains(searchKey.ToLower());
        }
    }
}
