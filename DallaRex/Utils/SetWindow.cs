/*
 * Shapes controls and separator labels for the current screen scaling: SetWindowRegion clips a
 * control to a rounded rectangle, DrawLine turns a label into a one-pixel horizontal rule, and
 * GetWinScaling maps the control's horizontal DPI to a scale factor that DrawLine also stores in
 * the shared WinScaling field.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DallaRex.Utils
{
    public class SetWindow
    {
        public static float  WinScaling;
        public static void SetWindowRegion(Control control)
        {
            control.Region = null;
            // The region is built from the current size, so it has to be set again after the
            // control is resized.
            using (GraphicsPath oPath = GetRoundedRectPath(new Rectangle(0, 0, control.Width, control.Height), 30))
            {
                control.Region = new Region(oPath);
            }
        }

        //生成圆角矩形路径
        private static GraphicsPath GetRoundedRectPath(Rectangle rect, int radius)
        {
            // The radius argument is used as the side of each arc's bounding square, so 30 gives
            // corners with a 15-pixel radius.
            int diameter = radius;
            Rectangle arcRect = new Rectangle(rect.Location, new Size(diameter, diameter));
            GraphicsPath path = new GraphicsPath();

            // 左上角
            path.AddArc(arcRect, 180, 90);

            // 右上角
            arcRect.X = rect.Right - diameter;
            path.AddArc(arcRect, 270, 90);

            // 右下角
            arcRect.Y = rect.Bottom - diameter;
            path.AddArc(arcRect, 0, 90);

            // 左下角
            arcRect.X = rect.Left;
            path.AddArc(arcRect, 90, 90);

            path.CloseFigure();
            return path;
        }

        //画一条横线
        public static void DrawLine(Control label,Form frm)
        {
            WinScaling = GetWinScaling(frm);

            label.Text = "";
            label.AutoSize = false;
            label.Height = 1;
            // The left offset is scaled and taken off both sides, e.g. an 800-pixel form with the
            // label at X 20 and scaling 1.25 gives 800 - 50 = 750.
            label.Width = (int)(frm.Width - (label.Location.X * 2 * WinScaling));

            label.BackColor = Color.FromArgb(128, 197, 197, 197);
        }


        //获取当前缩放比
        public static float GetWinScaling(Control frm)
        {
            int dpi;
            using (Graphics graphics = frm.CreateGraphics())
            {
                dpi = (int)graphics.DpiX;
            }
            if (dpi==96)
            {
                return 1.0f;
            }
            else if(dpi == 120)
            {
                return 1.25f;
            }
            else if (dpi == 144)
            {
                return 1.5f;
            }
            else if (dpi == 168)
            {
                return 1.75f;
            }
            else if (dpi == 192)
            {
                return 2.0f;
            }
            else
            {
                // Any DPI outside the five listed values, such as 240, is treated as 100 percent.
                return 1.0f;
            }
        }


    }
}
