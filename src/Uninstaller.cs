namespace UpdateServer
{
    public class Uninstaller
    {
        public void Run(string appId, string installationRoot, bool adminMode) { }
    }
}
