using System.Windows.Forms;

namespace DallaRex.UI
{
    /// <summary>
    /// The community bubble as a small borderless window over the game window (ShowBubble1).
    /// </summary>
    public class FrmBubble : Form
    {
        public FrmBubble()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            TopMost = true;
            ucBubble bubble = new ucBubble { Dock = DockStyle.Fill };
            ClientSize = bubble.Size;
            Controls.Add(bubble);
        }
    }
}
