/*
 * Installs a one-version package through a server job, then runs the uninstaller and checks that
 * the folder and the registry key are both gone. One case covers the single-user key under HKCU
 * and the other the all-users key under HKLM.
 */
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace UpdateServer.Tests
{
    public class UninstallerTests
    {
        [Theory]
        [InlineData(Nouns.UserAccess_Single, false)]
        [InlineData(Nouns.UserAccess_Multiple, true)]
        public void UninstallRemovesTheKeyAndTheFolder(string userAccess, bool adminMode)
        {
            // The id includes the access value, so the two cases never share registry keys.
            string appId = "unin" + userAccess;
            string project = TestPackage.Write(appId, 1);
            string target = Path.Combine(TestPackage.NewFolder(), appId);
            try
            {
                Assert.StartsWith("end", UpdateServerTests.RunJob(UpdateServerTests.JobArgs(
                    Nouns.InstallationType_Install, appId, project, target, 0, 1, userAccess)));

                // Admin mode is true only for the multiple-user case, which matches where the
                // install wrote its key.
                new Uninstaller().Run(appId, target, adminMode);

                Assert.False(Directory.Exists(target));
                Assert.Null(Registry.CurrentUser.OpenSubKey(@"Software\RENROTOR UpdateServer\" + appId));
                Assert.Null(Registry.LocalMachine.OpenSubKey(@"Software\Classes\RENROTOR UpdateServer\" + appId));
            }
            finally { TestPackage.DeleteKeys(appId); }
        }
    }
}
