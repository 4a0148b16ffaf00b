using System.Drawing;
using System.Windows.Forms;

namespace DallaRex.UI
{
    /// <summary>
    /// The borderless MDI host the SDK's windows open in.
    /// </summary>
    public class FrmMDI : Form
    {
        public FrmMDI()
        {
            IsMdiContainer = true;
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            Size = new Size(800, 600);
        }
    }
}
