/*
 * Button that paints only a BackColor fill and its Text centered both ways. It skips the base
 * painting, so no standard button border is drawn. Double buffering limits flicker on repaint.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Gui
{
    class StringButton : Button
    {
        public StringButton()
        {
            DoubleBuffered = true;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;
            using (var brush = new SolidBrush(BackColor))
                e.Graphics.FillRectangle(brush, ClientRectangle);
            using (var brush = new SolidBrush(ForeColor))
                e.Graphics.DrawString(Text, Font, brush, ClientRectangle, sf);
            sf.Dispose();
        }
    }
}
