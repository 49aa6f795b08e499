namespace UpdateServer
{
    /// <summary>
    /// Keys of the arguments passed between the program, the wizard steps, the installation server
    /// and the package summaries. Each key is its own name in lower case.
    /// </summary>
    public static class Args
    {
        public const string About = "about";
        public const string AppID = "appid";
        public const string ApplicationTitle = "applicationtitle";
        public const string Company = "company";
        public const string CurrentVersion = "currentversion";
        public const string DefaultExe = "defaultexe";
        public const string ExecutionComs = "executioncoms";
        public const string InstallationResult = "installationresult";
        public const string InstallationRoot = "installationroot";
        public const string InstallationSize = "installationsize";
        public const string InstallationType = "installationtype";
        public const string LastUpdated = "lastupdated";
        public const string LatestVersion = "latestversion";
        public const string ProjectRoot = "projectroot";
        public const string PublishedOn = "publishedon";
        public const string UpdateSize = "updatesize";
        public const string UserAccess = "useraccess";
        public const string Version = "version";
        public const string WhatsNew = "whatsnew";

        /// <summary>
        /// The key of the summary of version i: "vsummary" + i.
        /// </summary>
        public static readonly NumberedKey vSummary = new NumberedKey("vsummary");

        public class NumberedKey
        {
            readonly string prefix;
            public NumberedKey(string prefix) { this.prefix = prefix; }
            public string this[int i] { get { return prefix + i.ToString(); } }
        }
    }
}
