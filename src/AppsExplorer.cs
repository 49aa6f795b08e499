using System.Windows.Forms;

namespace UpdateServer
{
    public class AppsExplorer : Form
    {
        public AppsExplorer(string searchKey, string externalProcessMode) { }
    }
}
