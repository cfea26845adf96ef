using System.Drawing;
using System.Windows.Forms;

namespace Pololu
{
    public class CustomPanel : Panel
    {
        ~CustomPanel()
        {
            Dispose(false);
        }

        public void CreateBufferedGraphics()
        {
            Graphics g = this.CreateGraphics();
            // The buffer covers only the client rectangle at the moment of this call, so after a
            // resize it must be allocated again, and the old buffer is released first.
            if (BG != null) BG.Dispose();
            BG = BufferedGraphicsManager.Current.Allocate(g, this.ClientRectangle);
            // see also docs for BufferedGraphics.Dispose
            BG.Graphics.Clear(this.BackColor);
            // Only the Graphics used for allocation is released here; the buffer keeps its own
            // surface until BG is disposed.
            g.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (BG != null)
            { 
                BG.Dispose(); // call dispose as instructed by docs
            }
            base.Dispose(disposing);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Until CreateBufferedGraphics has run, the panel paints the normal way.
            if (BG != null)
            {
                BG.Render(e.Graphics);
            }
            else
            {
                base.OnPaint(e);
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // NOTE: the background is skipped once the buffer exists.  It gets
            // rid of the flickering when the panel gets re-drawn

            if (BG == null)
            {
                base.OnPaintBackground(e); // paint normally if BG isn't created
            }
        }
        public BufferedGraphics BG;
    }
}
