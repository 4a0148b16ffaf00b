using System.Drawing;
using System.Windows.Forms;

namespace DallaRex.UI
{
    /// <summary>
    /// The community bubble: a small button that opens the community.
    /// </summary>
    public class ucBubble : UserControl
    {
        public ucBubble()
        {
            Size = new Size(50, 50);
            Button button = new Button { Dock = DockStyle.Fill, Cursor = Cursors.Hand };
            button.Click += (s, e) => ApplicationManager.OpenMgBubble();
            Controls.Add(button);
        }
    }
}
