using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;

namespace UpdateServer
{
    public static class CommonFunctions
    {
        public enum LogType { Trace, Debug, Info }

        public static void Log(string tag, LogType type, string message)
        {
            Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " [" + type + "] " + tag + ": " + message);
        }

        #region Package files
        /// <summary>
        /// Reads a file of a package. A root that starts with http:// or https:// is read with
        /// WebClient, the name appended after a '/'; any other root is a folder.
        /// </summary>
        public static byte[] readPackageFile(string root, string name)
        {
            if (root.StartsWith("http://") || root.StartsWith("https://"))
            {
                using (WebClient wc = new WebClient())
                    return wc.DownloadData(root.TrimEnd('/') + "/" + name);
            }
            return File.ReadAllBytes(Path.Combine(root, name));
        }

        /// <summary>
        /// The text of the project summary, or "" when it can't be read.
        /// </summary>
        public static string getProjectSumamry(string projectRoot)
        {
            try
            {
                return Encoding.UTF8.GetString(readPackageFile(projectRoot, "PackageUpdates\\Summary.txt"));
            }
            catch
            {
                return "";
            }
        }

        public static string getUpdateSummary(string projectRoot, int version)
        {
            return Encoding.UTF8.GetString(readPackageFile(projectRoot, "PackageUpdates\\" + version.ToString() + "\\Summary.txt"));
        }

        /// <summary>
        /// The icon of the package, or null when there is none.
        /// </summary>
        public static Image getIcon(string projectRoot)
        {
            try
            {
                return Image.FromStream(new MemoryStream(readPackageFile(projectRoot, "PackageUpdates\\Icon.png")));
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// The text between the first &lt;key&gt; and the &lt;/key&gt; after it, else dflt.
        /// </summary>
        public static string getParamFromSummary(string summary, string key, string dflt)
        {
            int start = summary.IndexOf("<" + key + ">");
            if (start < 0)
                return dflt;
            start += key.Length + 2;
            int end = summary.IndexOf("</" + key + ">", start);
            if (end < 0)
                return dflt;
            return summary.Substring(start, end - start);
        }
        #endregion

        /// <summary>
        /// The start info of a program. Mono turns the backslashes of a program's path and working
        /// folder into slashes, and there the folders the location step makes hold backslashes
        /// (C:\Apps\title), so on Unix an .exe is started as an argument of mono, from this folder.
        /// </summary>
        public static ProcessStartInfo programStartInfo(string fileName, string arguments, string workingDirectory = "")
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix && fileName.ToLower().EndsWith(".exe"))
                return new ProcessStartInfo("mono", "\"" + fileName + "\" " + arguments);
            return new ProcessStartInfo(fileName, arguments) { WorkingDirectory = workingDirectory };
        }

        /// <summary>
        /// Where no file can be written in the project root, this executable is started again
        /// with the same arguments as an administrator, and this process ends.
        /// </summary>
        public static void checkIfWeCanWrite(Dictionary<string, string> args)
        {
            try
            {
                string testFile = Path.Combine(args[Args.ProjectRoot], Guid.NewGuid().ToString() + ".tmp");
                File.WriteAllText(testFile, "");
                File.Delete(testFile);
            }
            catch
            {
                Log("checkIfWeCanWrite", LogType.Info, "No write access, restarting as administrator");
                Process p = new Process();
                p.StartInfo = programStartInfo(Application.ExecutablePath,
                    string.Join(" ", Environment.GetCommandLineArgs().Skip(1).Select(a => "\"" + a + "\"")));
                p.StartInfo.Verb = "runas";
                p.StartInfo.UseShellExecute = true;
                p.Start();
                Environment.Exit(0);
            }
        }
    }
}
