using System.Windows.Forms;

namespace UpdateServer
{
    public class Installer : Form
    {
        public AppIcon app;
        public Control PackageExplorerForm;
    }
}
