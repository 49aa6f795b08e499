using System.IO;
using Microsoft.Win32;

namespace UpdateServer
{
    /// <summary>
    /// Removes an installation: the app's registry key and its installation folder.
    /// </summary>
    public class Uninstaller
    {
        public void Run(string appId, string installationRoot, bool adminMode)
        {
            CommonFunctions.Log("Uninstaller", CommonFunctions.LogType.Info, "Uninstalling " + appId + " from " + installationRoot);

            // The same keys the server writes and AppIcon.UpdateInstallButtonText reads.
            if (adminMode)
                Registry.LocalMachine.DeleteSubKeyTree(@"Software\Classes\RENROTOR UpdateServer\" + appId, false);
            else
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\RENROTOR UpdateServer\" + appId, false);

            if (Directory.Exists(installationRoot))
                Directory.Delete(installationRoot, true);
        }
    }
}
