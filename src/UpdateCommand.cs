using System;
using System.Diagnostics;
using System.IO;

namespace UpdateServer
{
    /// <summary>
    /// One line of a version's executioncoms, its fields split by '|'; trailing fields may be left
    /// out. "Execute|..." gives an ExecuteFileCommand, "Shortcut|..." a MakeShortcutCommand.
    /// </summary>
    public abstract class UpdateCommand
    {
        protected const string Tag = "UpdateCommand";

        #region Parsing
        /// <summary>
        /// The command of the line, or null where the line is no command. A file is relative to
        /// installationRoot (a URL stays as written) and is kept as a full path, so that the line
        /// ToString gives is read back to the same command with the same installationRoot.
        /// </summary>
        public static UpdateCommand Parse(string line, string installationRoot)
        {
            string[] fields = line.Split('|');
            string field(int i) => i < fields.Length ? fields[i] : "";

            if (fields[0] == "Execute" && Enum.IsDefined(typeof(ExecuteFileCommand.ExeType), field(1)))
            {
                ExecuteFileCommand com = new ExecuteFileCommand();
                com.ExecutionType = (ExecuteFileCommand.ExeType)Enum.Parse(typeof(ExecuteFileCommand.ExeType), field(1));
                com.FileName = com.ExecutionType == ExecuteFileCommand.ExeType.URL ? field(2) : fullPath(installationRoot, field(2));
                com.Arguments = field(3);
                com.IsOptional = field(4).ToLower() == "true";
                com.OptionText = field(5);
                com.OptionDetail = field(6);
                return com;
            }
            if (fields[0] == "Shortcut")
            {
                MakeShortcutCommand com = new MakeShortcutCommand();
                com.FileName = fullPath(installationRoot, field(1));
                // Without a name, the shortcut is named after its file.
                com.Name = field(2) == "" ? Path.GetFileNameWithoutExtension(com.FileName) : field(2);
                return com;
            }
            return null;
        }

        static string fullPath(string installationRoot, string file)
        {
            return Path.GetFullPath(Path.Combine(installationRoot, file));
        }
        #endregion

        public abstract void ExecuteUpdate(string projectRoot, string installationRoot);
    }

    /// <summary>
    /// Execute|&lt;Installation, Open, Default or URL&gt;|&lt;file&gt;|&lt;arguments&gt;|&lt;optional: true/false&gt;|&lt;option text&gt;|&lt;option detail&gt;
    /// </summary>
    public class ExecuteFileCommand : UpdateCommand
    {
        public enum ExeType { Installation, Open, Default, URL }
        public ExeType ExecutionType;
        public string FileName = "";
        public string Arguments = "";
        public string OptionText = "";
        public string OptionDetail = "";
        public bool IsOptional;

        /// <summary>
        /// Starts the file through the shell; an Installation is waited for. Mono can't shell-open
        /// a document, a folder or a URL, so on Unix Open and URL go through xdg-open.
        /// </summary>
        public override void ExecuteUpdate(string projectRoot, string installationRoot)
        {
            CommonFunctions.Log(Tag, CommonFunctions.LogType.Info, "Executing " + ToString());
            Process p = new Process();
            if (Environment.OSVersion.Platform == PlatformID.Unix &&
                (ExecutionType == ExeType.Open || ExecutionType == ExeType.URL))
            {
                p.StartInfo = new ProcessStartInfo("xdg-open", "\"" + FileName + "\"");
            }
            else
            {
                p.StartInfo = CommonFunctions.programStartInfo(FileName, Arguments);
                p.StartInfo.UseShellExecute = true;
            }
            p.Start();
            if (ExecutionType == ExeType.Installation)
                p.WaitForExit();
        }

        public override string ToString()
        {
            return "Execute|" + ExecutionType + "|" + FileName + "|" + Arguments + "|" + (IsOptional ? "true" : "false") +
                "|" + OptionText + "|" + OptionDetail;
        }
    }

    /// <summary>
    /// Shortcut|&lt;file&gt;|&lt;name&gt;
    /// </summary>
    public class MakeShortcutCommand : UpdateCommand
    {
        public string FileName = "";
        public string Name = "";

        /// <summary>
        /// Writes &lt;name&gt;.url, an internet shortcut to the file, in the Desktop folder.
        /// </summary>
        public override void ExecuteUpdate(string projectRoot, string installationRoot)
        {
            string desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            CommonFunctions.Log(Tag, CommonFunctions.LogType.Info, "Making shortcut " + Name + " in " + desktop);
            Directory.CreateDirectory(desktop);
            File.WriteAllText(Path.Combine(desktop, Name + ".url"),
                "[InternetShortcut]" + Nouns.LineBreak + "URL=file:///" + FileName + Nouns.LineBreak);
        }

        public override string ToString()
        {
            return "Shortcut|" + FileName + "|" + Name;
        }
    }
}
