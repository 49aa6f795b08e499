namespace UpdateServer
{
    public abstract class UpdateCommand
    {
        public static UpdateCommand Parse(string line, string installationRoot) { return null; }
        public abstract void ExecuteUpdate(string projectRoot, string installationRoot);
    }

    public class ExecuteFileCommand : UpdateCommand
    {
        public enum ExeType { Installation, Open, Default, URL }
        public ExeType ExecutionType;
        public string OptionText = "";
        public string OptionDetail = "";
        public bool IsOptional;
        public override void ExecuteUpdate(string projectRoot, string installationRoot) { }
    }

    public class MakeShortcutCommand : UpdateCommand
    {
        public override void ExecuteUpdate(string projectRoot, string installationRoot) { }
    }
}
