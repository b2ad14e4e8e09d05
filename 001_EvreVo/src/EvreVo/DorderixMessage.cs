using System.Windows.Forms;

namespace EvreVo
{
    public class DorderixMessage
    {
        /// <summary>
        /// A warning box; buttons 0 to 5 are MessageBoxButtons' and the result is DialogResult's.
        /// </summary>
        public static DorderixDialogResult ShowWarningMessageBox(string text, string caption, DorderixMessageBoxButtons buttons)
        {
            return (DorderixDialogResult)MessageBox.Show(text, caption, (MessageBoxButtons)buttons, MessageBoxIcon.Warning);
        }
    }
}
