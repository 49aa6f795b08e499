using System;
using System.Drawing;
using System.IO;
using Ionic.Zip;
using Microsoft.Win32;

namespace UpdateServer.Tests
{
    /// <summary>
    /// Writes packages in the layout the program reads, for the tests.
    /// </summary>
    static class TestPackage
    {
        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "UpdateServerTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Writes versions 1..versions of the package appId (title "<appId> App") into root, a new
        /// folder when null. Version v holds app.txt ("version v") and v&lt;v&gt;.txt, and its summary
        /// carries coms as executioncoms.
        /// </summary>
        public static string Write(string appId, int versions, string coms = "", string root = null)
        {
            root = root ?? NewFolder();
            for (int v = 1; v <= versions; v++)
            {
                using (ZipFile zip = new ZipFile())
                {
                    zip.AddEntry("app.txt", "version " + v);
                    zip.AddEntry("v" + v + ".txt", "v" + v);
                    zip.Save(Path.Combine(root, "PackageUpdates\\" + v + "\\Package.zip"));
                }
                File.WriteAllText(Path.Combine(root, "PackageUpdates\\" + v + "\\Summary.txt"),
                    "<updatesize>" + 0.5.ToString() + "MB</updatesize><publishedon>2026-12-0" + v + "</publishedon>" +
                    "<whatsnew>notes " + v + "</whatsnew><executioncoms>" + coms + "</executioncoms>");
            }
            File.WriteAllText(Path.Combine(root, "PackageUpdates\\Summary.txt"),
                "<appid>" + appId + "</appid><applicationtitle>" + appId + " App</applicationtitle><company>Tests Ltd</company>" +
                "<about>About " + appId + "</about><whatsnew>notes " + versions + "</whatsnew><currentversion>" + versions +
                "</currentversion><lastupdated>2026-12-18</lastupdated><defaultexe>app.txt</defaultexe>");
            using (Bitmap icon = new Bitmap(4, 4))
                icon.Save(Path.Combine(root, "PackageUpdates\\Icon.png"), System.Drawing.Imaging.ImageFormat.Png);
            return root;
        }

        /// <summary>
        /// Removes the registry keys an installation of appId writes, for one or all users.
        /// </summary>
        public static void DeleteKeys(string appId)
        {
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\RENROTOR UpdateServer\" + appId, false);
            Registry.LocalMachine.DeleteSubKeyTree(@"Software\Classes\RENROTOR UpdateServer\" + appId, false);
        }
    }
}
