using System.Windows.Forms;

namespace EvreVo
{
    /// <summary>
    /// Base of the client's windows.
    /// </summary>
    public class MainBaseForm : Form
    {
    }
}
