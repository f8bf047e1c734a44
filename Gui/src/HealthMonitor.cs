/*
 * Paints a horizontal gradient whose start shifts by one eighth of the width on each Tick, giving
 * a moving band.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Gui
{
    /// <summary>
    /// A small panel painted from ColorStart to ColorEnd, the gradient moving on each Tick.
    /// </summary>
    public class HealthMonitor : Panel
    {
        const int _steps = 8;
        private int _step;

        public HealthMonitor()
        {
            DoubleBuffered = true;
        }

        public Color ColorStart { get; set; }
        public Color ColorEnd { get; set; }

        public void Tick()
        {
            // Cycles through steps 0 to 7 and then wraps back to 0.
            _step = (_step + 1) % _steps;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Width <= 0 || Height <= 0)
                return;
            // Offsets the gradient start. For example, Width 80 at step 3 gives x = 30.
            var rect = new Rectangle(Width * _step / _steps, 0, Width, Height);
            using (var brush = new LinearGradientBrush(rect, ColorStart, ColorEnd, LinearGradientMode.Horizontal))
            {
                // Mirroring the tile fills the area left of the offset rectangle with a continuous
                // gradient instead of a hard edge.
                brush.WrapMode = WrapMode.TileFlipX;
                e.Graphics.FillRectangle(brush, ClientRectangle);
            }
        }
    }
}
