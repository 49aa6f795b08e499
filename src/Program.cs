/*
 * Startup logic that loads embedded assemblies from resources, reads command-line arguments as
 * key/value pairs, and picks a mode. The mode comes from a "mode" argument or from the
 * executable's file name. It then launches the matching component: an apps explorer form, a TCP
 * update server, an update creator form, an uninstaller, or offline setup. Mode selection writes
 * into the same dictionary that the final dispatch reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.IO.Compression;
using System.Diagnostics;

using UpdateServer.Properties;


namespace UpdateServer
{
    static class Program
    {
        static System.Reflection.Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            string name = args.Name.Contains(",") ? args.Name.Substring(0, args.Name.IndexOf(',')) : args.Name.Replace(".dll", "");

            name = name.Replace(".", "_");

            if (name.EndsWith("_resources"))
                return null;

            var rm = Resources.ResourceManager;

            byte[] bytes = (byte[])rm.GetObject(name);

            // A name with no such resource is left to the runtime.
            return bytes == null ? null : System.Reflection.Assembly.Load(bytes);
        }


        [STAThread]
        static void Main(string[] args)
        {
            Run(args);
        }
        static void Run(string[] args)
        {
            if (args == null)
                args = new string[] { };
            // Registered before any component is created, so the libraries those components need
            // can be served from embedded resources.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);

            string functionName = "Main";

            // Sets TLS 1.2 for ServicePointManager-based connections made after this point.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

            Dictionary<string, string> _args = new Dictionary<string, string>();

            CommonFunctions.Log(functionName, CommonFunctions.LogType.Info, "Logic begins");
            CommonFunctions.Log(functionName, CommonFunctions.LogType.Trace, "No of Args: " + args.Length.ToString());

            // Arguments are read in pairs, so {"mode","server","appid","x"} gives two entries. An
            // odd trailing argument is ignored, and a repeated key makes Add throw.
            for (int i = 0; i + 1 < args.Length; i = i + 2)
            {
                _args.Add(args[i], args[i + 1]);

                CommonFunctions.Log(functionName, CommonFunctions.LogType.Trace, _args.Last().ToString());
            }


            // Both entries are always set here, replacing any value passed on the command line.
            _args["externalprocessmode"] = "process";

            _args["projectroot"] = Application.StartupPath;
            
            // With no explicit mode, the lowercased exe name decides. "Update Maker.exe" becomes
            // "updatemaker" and selects creator. The creator names are tested first because they
            // also start with "update".
            if (!_args.ContainsKey("mode"))
            {
                CommonFunctions.Log(functionName, CommonFunctions.LogType.Debug, "Trying to set a mode");


                string exeName = Path.GetFileNameWithoutExtension(Application.ExecutablePath).ToLower();


                if (exeName.Replace(" ", "") == "updatecreator" || exeName.Replace(" ","") == "updatemaker" || exeName.Replace(" ","") == "updatemanager")
                {
                    _args["mode"] = "creator";
                }
                else if (exeName.StartsWith("update") || exeName.StartsWith("install"))
                {
                    CommonFunctions.checkIfWeCanWrite(_args);

                    _args["mode"] = "installer";

                    // The search key comes from the project summary's app ID when one is found.
                    // Only when the result is Nouns.Unknown does the exe name supply it.
                    _args["searchkey"] = CommonFunctions.getParamFromSummary(CommonFunctions.getProjectSumamry(_args["projectroot"]), Args.AppID, Nouns.Unknown);

                    if (_args["searchkey"] == Nouns.Unknown)
                    {
                        // "update myapp" splits into {"update","myapp"}, giving the search key
                        // "myapp".
                        if (exeName.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Length > 1)
                        {
                            _args["searchkey"] = exeName.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1].Trim();
                        }
                        else
                        {
                            if (exeName.StartsWith("update"))
                                _args["searchkey"] = Application.StartupPath;
                            else
                                _args["searchkey"] = ""; //For apps having Install in there name search key can be empty
                        }
                    }
                }
                else if (exeName == "setup")
                {
                    _args["mode"] = "setup";
                }
                else if (exeName == "uninstall")
                {
                    CommonFunctions.checkIfWeCanWrite(_args);
                    _args["mode"] = "uninstall";
                }
                else
                {
                    // Any other name falls back to installer mode, with no write check and no
                    // search key.
                    _args["mode"] = "installer";
                }

                CommonFunctions.Log(functionName, CommonFunctions.LogType.Debug, "Mode Set: " + _args["mode"]);
            }
            

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // A "mode" argument that matches none of these branches ends the program without doing
            // anything. Server mode is reachable only through an explicit argument.
            if (_args["mode"] == "installer")
            {
                CommonFunctions.Log(functionName, CommonFunctions.LogType.Debug, "Installer Mode");

                string SearchKey = "";

                if (_args.ContainsKey("searchkey"))
                {
                    SearchKey = _args["searchkey"];
                }

                AppsExplorer Explorer = new AppsExplorer(SearchKey, _args["externalprocessmode"]);
                Explorer.StartPosition = FormStartPosition.CenterScreen;
                Application.Run(Explorer);
            }
            else if (_args["mode"] == "server")
            {
                CommonFunctions.Log(functionName, CommonFunctions.LogType.Debug, "Server Mode");

                UpdateServer_TCP updateServer = new UpdateServer_TCP();
                updateServer.Run();
            }
            else if (_args["mode"] == "creator")
            {
                CommonFunctions.Log(functionName, CommonFunctions.LogType.Debug, "Creator Mode");

                UpdateCreator updateCreator = new UpdateCreator(_args["projectroot"]);
                updateCreator.StartPosition = FormStartPosition.CenterScreen;
                Application.Run(updateCreator);
            }
            else if (_args["mode"] == "uninstall")
            {
                CommonFunctions.Log(functionName, CommonFunctions.LogType.Debug, "Uninstaller Mode");

                string AppID = "";
                string InstallationRoot = "";
                string AdminMode = "";

                // The key "isntallationroot" is looked up exactly as spelled. If any of the three
                // keys is missing, the indexer throws KeyNotFoundException. The catch then starts
                // uninstallation for the startup folder through AppIcon instead.
                try
                {
                    AppID = _args["appid"];
                    InstallationRoot = _args["isntallationroot"];
                    AdminMode = _args["adminmode"];

                }
                catch
                {
                    AppIcon ai = new AppIcon(Application.StartupPath, _args["externalprocessmode"]);
                    ai.InvokeUninstallation();
                    return;
                }

                CommonFunctions.checkIfWeCanWrite(_args);

                Uninstaller uninstaller = new Uninstaller();
                // Admin mode is on only when the value is exactly "true".
                uninstaller.Run(AppID, InstallationRoot, AdminMode == "true");
            }
            else if (_args["mode"] == "setup")
            {
                CommonFunctions.Log(functionName, CommonFunctions.LogType.Debug, "Setup Mode");

                AppIcon ai = new AppIcon(Application.StartupPath, _args["externalprocessmode"]);
                ai.InvokeOfflineInstallation();
            }
        }
    }
}
