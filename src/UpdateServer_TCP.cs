namespace UpdateServer
{
    public class UpdateServer_TCP
    {
        public void Run() { }
    }
}
