/*
 * Serves a loopback TCP port that handles one command per accepted connection. Run accepts a
 * socket, readCom collects the text, and processCom answers. The reply is sent back with
 * semicolons turned into commas and the socket is shut. "begin" merges key/value arguments into
 * JobArgs and starts runJob on a new thread, which runs install or makePackage. The job writes
 * status, overallProg and stepProg while the query commands read them from the listening thread. A
 * finished job leaves "end " plus its outputs in status, or "failed " plus the error message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Ionic.Zip;
using Microsoft.Win32;

namespace UpdateServer
{
    /// <summary>
    /// The local installation server. It answers one command a connection on 127.0.0.1:5095 and
    /// runs the job of a "begin" command in the background until it is told "end".
    /// </summary>
    public class UpdateServer_TCP
    {
        #region Objects
        string Tag = "UpdateServer_TCP";
        /// <summary>
        /// Filled by "begin" and never cleared, so keys from an earlier begin remain and a repeated
        /// key takes the later value. "make shortcuts:" also reads it.
        /// </summary>
        Dictionary<string, string> JobArgs = new Dictionary<string, string>();
        /// <summary>
        /// Fed the overall percentage after each version; "time remaining" returns its ToString.
        /// </summary>
        ProgressAnalyzer ProgressAnalyzer = new ProgressAnalyzer();

        /// <summary>
        /// "Ready" until the first begin, then the job's phase, then its final "end …" or "failed
        /// …" text.
        /// </summary>
        string status = "Ready";
        /// <summary>
        /// Both percentages run from 0 to 100 in whole numbers.
        /// </summary>
        int overallProg = 0;
        int stepProg = 0;
        #endregion
        #region Server
        /// <summary>
        /// Listens until a client sends "end".
        /// </summary>
        public void Run()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 5095);
            listener.Start();
            CommonFunctions.Log(Tag, CommonFunctions.LogType.Info, "Listening on 127.0.0.1:5095");

            // Connections are served one after another, so a client that sends slowly holds up
            // every other client.
            bool running = true;
            while (running)
            {
                using (Socket socket = listener.AcceptSocket())
                {
                    string com = readCom(socket);
                    CommonFunctions.Log(Tag, CommonFunctions.LogType.Trace, "Command: " + com);

                    string reply;
                    try
                    {
                        // Any exception from a command becomes a "failed <message>" reply, and the
                        // loop goes on accepting.
                        reply = processCom(com);
                    }
                    catch (Exception ex)
                    {
                        reply = "failed " + ex.Message;
                    }
                    // Stops listening before the reply, so a client that hears "ok" finds the
                    // port free for the next server.
                    if (com == "end")
                    {
                        running = false;
                        listener.Stop();
                    }

                    // The reply is UTF-8, and a message "a;b" reaches the client as "a,b".
                    socket.Send(new UTF8Encoding().GetBytes(reply.Replace(";", ",")));
                    socket.Shutdown(SocketShutdown.Both);
                }
            }
            CommonFunctions.Log(Tag, CommonFunctions.LogType.Info, "Server ended");
        }

        /// <summary>
        /// The client sends its command once with no terminator, so the command ends when nothing
        /// more comes for a short while.
        /// </summary>
        string readCom(Socket socket)
        {
            List<byte> bytes = new List<byte>();
            byte[] buffer = new byte[4096];
            // Poll waits in microseconds: up to 1 s for the first bytes, then 0.1 s for each
            // further chunk. A connection that sends nothing yields "", which processCom answers
            // with "failed Unknown command". A peer that closes makes Receive return 0 and ends
            // the read.
            int wait = 1000000;
            while (socket.Poll(wait, SelectMode.SelectRead))
            {
                int n = socket.Receive(buffer);
                if (n == 0)
                    break;
                bytes.AddRange(new ArraySegment<byte>(buffer, 0, n));
                wait = 100000;
            }
            // The bytes are decoded once, after all chunks are joined, so a character split across
            // two chunks still decodes whole.
            return new UTF8Encoding().GetString(bytes.ToArray());
        }

        string processCom(string com)
        {
            // Commands are matched exactly and case-sensitively, with no trimming.
            if (com == "status")
                return status;
            if (com == "overall prog")
                return overallProg.ToString();
            if (com == "step prog")
                return stepProg.ToString();
            if (com == "time remaining")
                return ProgressAnalyzer.ToString();
            if (com == "end")
                return "ok";
            if (com.StartsWith("begin "))
            {
                // Pairs are split on Nouns.Comma, and each pair on Nouns.Equal. A pair without
                // Nouns.Equal makes pair[1] throw, which Run turns into a failed reply after
                // earlier pairs were already stored.
                foreach (string p in com.Substring("begin ".Length).Split(new string[] { Nouns.Comma }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] pair = p.Split(new string[] { Nouns.Equal }, StringSplitOptions.None);
                    JobArgs[pair[0]] = pair[1];
                }
                // Set before the thread starts, so a status query sent right after "ok" sees
                // "Starting" rather than the previous job's result.
                status = "Starting";
                new Thread(runJob).Start();
                return "ok";
            }
            if (com.StartsWith("make shortcuts: "))
            {
                // A null from Parse skips execution. Without an earlier begin that gave
                // ProjectRoot and InstallationRoot, the lookup throws and the client gets a failed
                // reply.
                UpdateCommand.Parse(com.Substring("make shortcuts: ".Length), JobArgs[Args.InstallationRoot])
                    ?.ExecuteUpdate(JobArgs[Args.ProjectRoot], JobArgs[Args.InstallationRoot]);
                return "ok";
            }
            return "failed Unknown command";
        }
        #endregion
        #region Jobs
        void runJob()
        {
            try
            {
                string outputs;
                // Any installation type other than MakePackage installs.
                if (JobArgs[Args.InstallationType] == Nouns.InstallationType_MakePackage)
                    outputs = makePackage();
                else
                    outputs = install();
                status = "end " + outputs;
            }
            catch (Exception ex)
            {
                // The thread has no caller to receive the exception, so the failure is handed to
                // clients through status, and the full exception goes only to the log.
                CommonFunctions.Log(Tag, CommonFunctions.LogType.Info, "Job failed: " + ex);
                status = "failed " + ex.Message;
            }
            CommonFunctions.Log(Tag, CommonFunctions.LogType.Info, status);
        }

        /// <summary>
        /// Install, Update and Repair: extracts versions currentversion+1..latestversion over the
        /// installation folder, then leaves the summary, icon, uninstall.exe and registry key behind.
        /// </summary>
        string install()
        {
            string projectRoot = JobArgs[Args.ProjectRoot];
            string installationRoot = JobArgs[Args.InstallationRoot];
            // Convert.ToInt16 accepts only values in short's range; anything else throws and the
            // job fails.
            int curVersion = Convert.ToInt16(JobArgs[Args.CurrentVersion]);
            int latestVersion = Convert.ToInt16(JobArgs[Args.LatestVersion]);
            List<string> executionComs = new List<string>();

            Directory.CreateDirectory(installationRoot);
            // With current 2 and latest 5 this extracts versions 3, 4 and 5 in order, so later
            // files overwrite earlier ones. When current is not below latest, only the finishing
            // steps run.
            for (int v = curVersion + 1; v <= latestVersion; v++)
            {
                status = "Installing version " + v;
                stepProg = 0;
                byte[] zipBytes = CommonFunctions.readPackageFile(projectRoot, "PackageUpdates\\" + v + "\\Package.zip");
                using (ZipFile zip = ZipFile.Read(new MemoryStream(zipBytes)))
                {
                    int done = 0;
                    foreach (ZipEntry entry in zip)
                    {
                        entry.Extract(installationRoot, ExtractExistingFileAction.OverwriteSilently);
                        // The value is a whole-number percentage of entries extracted: four
                        // entries give 25, 50, 75, 100. An empty zip never enters the loop, so it
                        // never divides.
                        stepProg = ++done * 100 / zip.Count;
                    }
                }
                // Version v's summary text must already be in JobArgs under Args.vSummary[v] from
                // the begin command; a missing key fails the job after earlier versions were
                // extracted.
                string coms = CommonFunctions.getParamFromSummary(JobArgs[Args.vSummary[v]], Args.ExecutionComs, "");
                if (coms != "")
                    executionComs.Add(coms);
                // With current 2 and latest 5, overall progress goes 33, 66, 100.
                setOverallProg(v - curVersion, latestVersion - curVersion);
            }

            status = "Finishing";
            copyPackageFile(projectRoot, installationRoot, "PackageUpdates\\Summary.txt");
            copyIcon(projectRoot, installationRoot);
            // The running assembly itself is left in the installation folder as uninstall.exe.
            File.Copy(typeof(UpdateServer_TCP).Assembly.Location, Path.Combine(installationRoot, "uninstall.exe"), true);

            RegistryKey rk;
            // A multi-user install records its path under HKLM, which needs the rights to write
            // there; otherwise it goes under HKCU.
            if (JobArgs[Args.UserAccess] == Nouns.UserAccess_Multiple)
                rk = Registry.LocalMachine.CreateSubKey(@"Software\Classes\RENROTOR UpdateServer\" + JobArgs[Args.AppID]);
            else
                rk = Registry.CurrentUser.CreateSubKey(@"Software\RENROTOR UpdateServer\" + JobArgs[Args.AppID]);
            using (rk)
                rk.SetValue("Path", installationRoot);

            // The output is ExecutionComs (each version's commands joined by Nouns.LineBreak) and
            // InstallationRoot, each pair followed by Nouns.Comma.
            return Args.ExecutionComs + Nouns.Equal + string.Join(Nouns.LineBreak, executionComs) + Nouns.Comma +
                Args.InstallationRoot + Nouns.Equal + installationRoot + Nouns.Comma;
        }

        /// <summary>
        /// Copies every file of the package into the installation folder, with setup.exe beside
        /// them, so the folder is an offline package.
        /// </summary>
        string makePackage()
        {
            string projectRoot = JobArgs[Args.ProjectRoot];
            string installationRoot = JobArgs[Args.InstallationRoot];
            int latestVersion = Convert.ToInt16(JobArgs[Args.LatestVersion]);

            Directory.CreateDirectory(installationRoot);
            // Every version from 1 is copied, not just the new ones. stepProg jumps straight from
            // 0 to 100 per version.
            for (int v = 1; v <= latestVersion; v++)
            {
                status = "Copying version " + v;
                stepProg = 0;
                copyPackageFile(projectRoot, installationRoot, "PackageUpdates\\" + v + "\\Summary.txt");
                copyPackageFile(projectRoot, installationRoot, "PackageUpdates\\" + v + "\\Package.zip");
                stepProg = 100;
                setOverallProg(v, latestVersion);
            }

            status = "Finishing";
            copyPackageFile(projectRoot, installationRoot, "PackageUpdates\\Summary.txt");
            copyIcon(projectRoot, installationRoot);
            // The running assembly becomes setup.exe beside the copied package.
            File.Copy(typeof(UpdateServer_TCP).Assembly.Location, Path.Combine(installationRoot, "setup.exe"), true);

            return Args.ExecutionComs + Nouns.Equal + "Execute|URL|" + installationRoot + Nouns.Comma;
        }
        #endregion
        #region Helpers
        void setOverallProg(int done, int count)
        {
            // Only called inside loops that run at least once, so count is at least 1. Division
            // truncates: 2 of 3 gives 66.
            overallProg = done * 100 / count;
            ProgressAnalyzer.update(overallProg);
        }

        /// <summary>
        /// Writes a package file under the same name in the target, making its folder first where
        /// the name holds one (on Windows).
        /// </summary>
        void copyPackageFile(string projectRoot, string targetRoot, string name)
        {
            string target = Path.Combine(targetRoot, name);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            // Existing files are overwritten.
            File.WriteAllBytes(target, CommonFunctions.readPackageFile(projectRoot, name));
        }

        /// <summary>
        /// The icon is optional, so a package without one is copied without one.
        /// </summary>
        void copyIcon(string projectRoot, string targetRoot)
        {
            try
            {
                copyPackageFile(projectRoot, targetRoot, "PackageUpdates\\Icon.png");
            }
            catch (Exception ex)
            {
                // Every exception from the copy is logged at Debug level and dropped, not only a
                // missing icon.
                CommonFunctions.Log(Tag, CommonFunctions.LogType.Debug, "No icon: " + ex.Message);
            }
        }
        #endregion
    }
}
