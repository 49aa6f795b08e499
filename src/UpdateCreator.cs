using System.Windows.Forms;

namespace UpdateServer
{
    public class UpdateCreator : Form
    {
        public UpdateCreator(string projectRoot) { }
    }
}
