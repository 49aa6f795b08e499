/*
 * Runs installer jobs through AdminInstallerClient.ProcessCom with a server on a thread, and
 * checks files, summaries, registry keys and the final status line. JobArgs builds the job
 * arguments, including one summary for each version after the current one. RunJob then checks
 * readiness, sends them in a begin command, polls the status until it ends or fails, and ends the
 * server. The tests cover a fresh install, an update from version 1, a repair from version 0 over
 * an existing folder, making an offline package, and a failure caused by a missing version zip.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using Xunit;

namespace UpdateServer.Tests
{
    /// <summary>
    /// Runs each job through AdminInstallerClient.ProcessCom against a server thread, as the
    /// wizard does in "thread" mode.
    /// </summary>
    public class UpdateServerTests
    {
        /// <summary>
        /// Each test version carries this command, so the final status shows how many versions were
        /// applied.
        /// </summary>
        const string Coms = "Execute|Default|app.txt";

        internal static Dictionary<string, string> JobArgs(string type, string appId, string projectRoot, string installationRoot,
            int curVersion, int latestVersion, string userAccess = Nouns.UserAccess_Single)
        {
            Dictionary<string, string> args = new Dictionary<string, string>
            {
                { "externalprocessmode", "thread" }, { Args.InstallationType, type }, { Args.AppID, appId },
                { Args.ProjectRoot, projectRoot }, { Args.InstallationRoot, installationRoot }, { Args.UserAccess, userAccess },
                { Args.CurrentVersion, curVersion.ToString() }, { Args.LatestVersion, latestVersion.ToString() },
                { Args.ExecutionComs, "" }
            };
            // Only versions above curVersion get a summary. With cur 1 and latest 3 these are
            // versions 2 and 3, and with cur 0 every version from 1 up.
            for (int v = curVersion + 1; v <= latestVersion; v++)
                args[Args.vSummary[v]] = CommonFunctions.getUpdateSummary(projectRoot, v);
            return args;
        }

        /// <summary>
        /// Starts the server, begins the job, polls until it ends or fails, ends the server and
        /// gives the last status.
        /// </summary>
        internal static string RunJob(Dictionary<string, string> args)
        {
            // The first status query, with the extra true argument, must answer Ready before any
            // job is sent.
            Assert.Equal("Ready", AdminInstallerClient.ProcessCom("status", args, true));
            string begin = "begin ";
            // Each pair is written as key, Nouns.Equal and value, and every pair, the last
            // included, ends with Nouns.Comma.
            foreach (string key in args.Keys)
                begin += key + Nouns.Equal + args[key] + Nouns.Comma;
            Assert.Equal("ok", AdminInstallerClient.ProcessCom(begin, args));
            string status = "";
            // Polls at most 100 times, 100 ms apart, so a job gets about ten seconds. The loop
            // stops early on a status starting with "end" or "failed".
            for (int i = 0; i < 100 && !status.StartsWith("end") && !status.StartsWith("failed"); i++)
            {
                Thread.Sleep(100);
                status = AdminInstallerClient.ProcessCom("status", args);
            }
            // Overall progress is checked only for a job that succeeded, and it must read 100
            // then.
            if (status.StartsWith("end"))
                Assert.Equal("100", AdminInstallerClient.ProcessCom("overall prog", args));
            // The server is ended whatever the result, and the status is returned for the caller
            // to assert on.
            Assert.Equal("ok", AdminInstallerClient.ProcessCom("end", args));
            return status;
        }

        static string InstalledVersion(string installationRoot)
        {
            // The installed copy has its own project summary, and its current version shows which
            // versions were applied.
            return CommonFunctions.getParamFromSummary(CommonFunctions.getProjectSumamry(installationRoot), Args.CurrentVersion, "--");
        }

        [Fact]
        public void InstallExtractsEveryVersionForOneUser()
        {
            string project = TestPackage.Write("srvInstall", 3, Coms);
            string target = Path.Combine(TestPackage.NewFolder(), "srvInstall App");
            try
            {
                string status = RunJob(JobArgs(Nouns.InstallationType_Install, "srvInstall", project, target, 0, 3));

                // Three versions were applied, so their commands are joined with CRLF. The
                // installation root follows as a second pair, with a trailing comma.
                Assert.Equal("end executioncoms" + Nouns.Equal + Coms + "\r\n" + Coms + "\r\n" + Coms + Nouns.Comma +
                    "installationroot" + Nouns.Equal + target + Nouns.Comma, status);
                Assert.Equal("version 3", File.ReadAllText(Path.Combine(target, "app.txt")));
                Assert.True(File.Exists(Path.Combine(target, "v1.txt")));
                Assert.Equal("3", InstalledVersion(target));
                // An install also copies the icon and puts an uninstall.exe in the target folder.
                Assert.True(File.Exists(Path.Combine(target, "PackageUpdates\\Icon.png")));
                Assert.True(File.Exists(Path.Combine(target, "uninstall.exe")));
                using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(@"Software\RENROTOR UpdateServer\srvInstall"))
                    Assert.Equal(target, rk.GetValue("Path"));
            }
            finally { TestPackage.DeleteKeys("srvInstall"); }
        }

        [Fact]
        public void UpdateAppliesOnlyTheNewerVersionsForAllUsers()
        {
            string project = TestPackage.Write("srvUpdate", 3, Coms);
            // Installed at version 1, but without v1.txt: an update from 1 must not bring it back.
            string target = TestPackage.NewFolder();
            File.WriteAllText(Path.Combine(target, "app.txt"), "version 1");
            File.WriteAllText(Path.Combine(target, "PackageUpdates\\Summary.txt"), "<currentversion>1</currentversion>");
            try
            {
                // Starting from version 1 applies versions 2 and 3 only, so the status holds two
                // copies of the commands.
                string status = RunJob(JobArgs(Nouns.InstallationType_Update, "srvUpdate", project, target, 1, 3, Nouns.UserAccess_Multiple));

                Assert.StartsWith("end executioncoms" + Nouns.Equal + Coms + "\r\n" + Coms + Nouns.Comma, status);
                Assert.Equal("version 3", File.ReadAllText(Path.Combine(target, "app.txt")));
                Assert.True(File.Exists(Path.Combine(target, "v2.txt")));
                Assert.False(File.Exists(Path.Combine(target, "v1.txt")));
                Assert.Equal("3", InstalledVersion(target));
                // Multiple-user access writes the key under HKLM classes rather than HKCU.
                using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"Software\Classes\RENROTOR UpdateServer\srvUpdate"))
                    Assert.Equal(target, rk.GetValue("Path"));
            }
            finally { TestPackage.DeleteKeys("srvUpdate"); }
        }

        [Fact]
        public void RepairRestoresEveryVersionOverTheInstalledFolder()
        {
            // An update from version 0 over an existing folder applies every version again.
            string project = TestPackage.Write("srvRepair", 2);
            string target = TestPackage.NewFolder();
            File.WriteAllText(Path.Combine(target, "app.txt"), "broken");
            File.WriteAllText(Path.Combine(target, "user.txt"), "mine");
            try
            {
                Assert.StartsWith("end ", RunJob(JobArgs(Nouns.InstallationType_Update, "srvRepair", project, target, 0, 2)));
                Assert.Equal("version 2", File.ReadAllText(Path.Combine(target, "app.txt")));
                Assert.True(File.Exists(Path.Combine(target, "v1.txt")));
                // Files that are not in any version are left in place.
                Assert.Equal("mine", File.ReadAllText(Path.Combine(target, "user.txt")));
                Assert.Equal("2", InstalledVersion(target));
            }
            finally { TestPackage.DeleteKeys("srvRepair"); }
        }

        [Fact]
        public void MakePackageCopiesThePackageWithSetup()
        {
            string project = TestPackage.Write("srvPackage", 2);
            string target = Path.Combine(TestPackage.NewFolder(), "offline");

            string status = RunJob(JobArgs(Nouns.InstallationType_MakePackage, "srvPackage", project, target, 0, 2));

            // Making a package reports a single URL command that opens the target folder instead
            // of the versions' commands.
            Assert.Equal("end executioncoms" + Nouns.Equal + "Execute|URL|" + target + Nouns.Comma, status);
            foreach (string name in new[] { "PackageUpdates\\Summary.txt", "PackageUpdates\\Icon.png", "PackageUpdates\\1\\Summary.txt",
                "PackageUpdates\\1\\Package.zip", "PackageUpdates\\2\\Summary.txt", "PackageUpdates\\2\\Package.zip" })
                Assert.Equal(File.ReadAllBytes(Path.Combine(project, name)), File.ReadAllBytes(Path.Combine(target, name)));
            // setup.exe is a byte-for-byte copy of the assembly that holds UpdateServer_TCP.
            Assert.Equal(File.ReadAllBytes(typeof(UpdateServer_TCP).Assembly.Location), File.ReadAllBytes(Path.Combine(target, "setup.exe")));
        }

        [Fact]
        public void MissingPackageZipFailsTheJob()
        {
            string project = TestPackage.Write("srvFailed", 2);
            // With version 2's zip gone, extraction fails partway through the job.
            File.Delete(Path.Combine(project, "PackageUpdates\\2\\Package.zip"));
            try
            {
                string status = RunJob(JobArgs(Nouns.InstallationType_Install, "srvFailed", project, TestPackage.NewFolder(), 0, 2));

                // The failure status names the missing file.
                Assert.StartsWith("failed ", status);
                Assert.Contains("Package.zip", status);
                // A failed job writes no registry key.
                Assert.Null(Registry.CurrentUser.OpenSubKey(@"Software\RENROTOR UpdateServer\srvFailed"));
            }
            finally { TestPackage.DeleteKeys("srvFailed"); }
        }
    }
}
