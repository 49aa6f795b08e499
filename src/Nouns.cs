namespace UpdateServer
{
    /// <summary>
    /// Fixed words and separators. None of them may hold ';', where the client stops reading a reply.
    /// </summary>
    public static class Nouns
    {
        public const string Equal = "<:>";
        public const string Comma = "<,>";
        public const string LineBreak = "\r\n";
        public const string Unknown = "Unknown";

        public const string InstallationType_Install = "Install";
        public const string InstallationType_Update = "Update";
        public const string InstallationType_MakePackage = "MakePackage";

        public const string UserAccess_Single = "Single";
        public const string UserAccess_Multiple = "Multiple";
    }
}
