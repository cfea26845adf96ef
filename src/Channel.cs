using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Pololu
{
    /// <summary>
    /// Stores and facilitates the drawing of a channel.
    /// For each channel, there's one of these.
    /// </summary>
    public class Channel
    {
        /// <summary>
        /// one to write the data to, and then
        /// this is swapped out and the rest is sent to the other.
        /// </summary>
        private Bitmap[] bmp = new Bitmap[2];
        private Graphics[] bmpGraphics = new Graphics[2];

        /// <summary>
        /// Which bitmap be using.
        /// </summary>
        private Int32 bmpIdx;

        private Int32 pointsToDrawInternal = 1000;
        private Int32 widthInternal;
        private Single voltsPerDivInternal = 1;

        /// <summary>
        /// Keeps track of where the last bitmap left off when it was full.
        /// </summary>
        private Int32 scrollPos = 0;

        /// <summary>
        /// Used to have continuous waves in the scrolling mode
        /// </summary>
        private Point lastPoint = new Point(-1, -1);
        
        private Pen[] pen;

        /// <summary>
        /// Stores the points of previous curves that are still persisting
        /// </summary>
        private Point[][] prevPath;
        /// <summary>
        /// The path of the current graph
        /// </summary>
        private Point[] curPath;
        /// <summary>
        /// Number of pens, as in the number of curves drawn at once for persistence
        /// </summary>
        private Int32 numPensInternal = 5;
        private Single penWidthInternal = 2;

        public Channel(Color penColor, Int32 width)
        {
            for (int i = 0; i < 2; i++)
            {
                // Twice the width, so one bitmap holds two screens of scrolling data. The height
                // fits byte values 0-255 at up to 2 pixels per unit, plus a margin.
                bmp[i] = new Bitmap(width * 2, 512 + 8);
                bmpGraphics[i] = Graphics.FromImage(bmp[i]);
                bmpGraphics[i].SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                bmpGraphics[i].Clear(Color.Transparent);
            }
            pen = new Pen[NumPens];
            // Pen 0 draws the current curve, so only NumPens-1 older paths are stored.
            prevPath = new Point[NumPens-1][];
            Width = width;
            PenColor = penColor;
        }

        ~Channel()
        {
            this.Dispose();
        }

        public void Dispose()
        {
            for (int i = 0; i < 2; i++)
            {
                if (bmp[i] != null) bmp[i].Dispose();
                if (bmpGraphics[i] != null) bmpGraphics[i].Dispose();
                
            }
            for (int i = 0; i < NumPens; i++)
            {
                pen[i].Dispose();
            }
        }

        public Color PenColor
        {
            get { if (pen[0] != null) return pen[0].Color;
            else return Color.Transparent; }
            set {
                // Each succesively older pen uses a lower alpha setting to produce a fading effect
                for (int i = 0; i < NumPens; i++)
                {
                    // Alpha falls off linearly with age. With 5 pens the alphas are 255, 204, 153,
                    // 102, 51.
                    Color color = Color.FromArgb(255 * (NumPens - i) / NumPens, value);
                    if (pen[i] == null)
                        pen[i] = new Pen(color, PenWidth);
                    else
                        pen[i].Color = color;
                }
                // Only bitmap 0 is transformed here; during construction Width already set up
                // both.
                ApplyTransform(0);
            }
        }

        public Pen ChannelPen { get { return pen[0]; } }

        public Int32 Width
        {
            get { return widthInternal; }
            set { widthInternal = value; UpdateTransforms(); }
        }

        public Single PenWidth
        {
            get { return penWidthInternal; }
            set {
                penWidthInternal = value;

                for (int i = 0; i < NumPens; i++)
                {
                    if (pen[i] == null) pen[i] = new Pen(Color.Transparent, penWidthInternal);
                    else pen[i].Width = penWidthInternal;
                }
                ApplyTransform(0);
            }
        }

        public Int32 PointsToDraw 
        {
            get { return this.pointsToDrawInternal;  }
            set {
                pointsToDrawInternal = value;
                // With more points than pixels the trace is drawn thinner, so dense curves do not
                // blur together.
                if (pointsToDrawInternal > Width)
                {
                    PenWidth = 1;
                }
                else
                {
                    PenWidth = 2;
                }
                // This also calls Reset, so changing PointsToDraw clears everything already drawn.
                UpdateTransforms();
            }
        }

        public Single VoltsPerDivision
        {
            get { return this.voltsPerDivInternal; }
            set { this.voltsPerDivInternal = value; }
        }

        public Int32 NumPens
        {
            get { return numPensInternal; }
            set {
                // The colour is read before the pens are disposed, because PenColor reads it from
                // pen 0.
                Color temp = PenColor;
                for (int i = 0; i < numPensInternal; i++)
                    pen[i].Dispose();
                // The value given is the number of older curves kept, so a value of 4 makes 5
                // pens. Anything below 1 is raised to 2 pens.
                numPensInternal = value + 1; //add 1 because the first one doesn't do persistence stuff
                if (numPensInternal <= 1) numPensInternal = 2;
                pen = new Pen[numPensInternal];
                // This recreates every pen at the current PenWidth and reapplies the transform.
                PenColor = temp;
                prevPath = new Point[numPensInternal-1][];
                for (int i = 0; i < prevPath.Length; i++)
                    prevPath[i] = null;
            }
        }

        /// <summary>
        /// Gets the y-positions of the last path
        /// [0] is max y
        /// [1] is min y
        /// </summary>
        public Int32[] MaxYAndMinY
        {
            get
            {
                Int32[] retValue = { -1, -1 };
                if (curPath == null) return retValue;
                // In bitmap coordinates the larger Y is [0] and the smaller is [1], after the
                // volts-per-division scaling.
                retValue[0] = curPath[0].Y;
                retValue[1] = curPath[0].Y;
                for (int i = 1; i < curPath.Length; i++)
                {
                    if (retValue[0] < curPath[i].Y) retValue[0] = curPath[i].Y;
                    if (retValue[1] > curPath[i].Y) retValue[1] = curPath[i].Y;
                }
                return retValue;
            }
        }

        /// <summary>
        /// Transform information for when panning. Calculations need to be done
        /// in non-horizontally scaled coordinates then transformed, but we want to
        /// pan in horizontally scaled coordinates for faster response.
        /// </summary>
        public Matrix Transform { get { return bmpGraphics[0].Transform; } }

        /// <summary>
        /// Clears all data from all bitmaps and resets to first point
        /// </summary>
        public void Reset()
        {
            bmpIdx = 0;
            for (int i = 0; i < 2; i++)
            {
                bmpGraphics[i].Clear(Color.Transparent);
            }
            scrollPos = 0;
            lastPoint = new Point(-1, -1);
            for (int i = 0; i < prevPath.Length; i++)
            {
                prevPath[i] = null;
            }
            curPath = null;
        }

        /// <summary>
        /// Takes into account when the graph is bigger than the view.
        /// Actually works the same as when drawing
        /// in increments, except here drawing is a path.
        /// </summary>
        /// <param name="i">index of the bitmap to transform</param>
        private void ApplyTransform(Int32 i)
        {
            //The screen is some width, and the graph is going to be
            //some other width because of sample rate. We always draw a constant
            //number of points, but we define that number of points to be some width.
            //The graph is translated one unit down so curves of width 1 are actually visible.
            //Then, transform the whole graph so that the drawn portion fits the screen exactly.
            bmpGraphics[i].ResetTransform();
            // The one-pixel shift down keeps a line drawn at y = 0 from being clipped at the top
            // edge.
            bmpGraphics[i].TranslateTransform(0.0f, 1.0f);
            // The x axis is scaled so that PointsToDraw samples fill Width pixels. For example,
            // 1000 points on 500 pixels gives a scale of 0.5.
            bmpGraphics[i].ScaleTransform(((Single)Width) / ((Single)PointsToDraw), 1.0f);
            for (int k = 0; k < NumPens; k++)
            {
                if (pen[k] != null)
                {
                    pen[k].ResetTransform();
                    // The inverse scale on each pen cancels the bitmap's horizontal scaling, so
                    // line width stays the same whatever the zoom.
                    pen[k].ScaleTransform(((Single)PointsToDraw) / ((Single)Width), 1.0f);
                }
            }
        }

        private void UpdateTransforms()
        {
            for (int i = 0; i < 2; i++)
            {
                ApplyTransform(i);
            }
            // Any change to geometry throws away the existing drawing, because its coordinates no
            // longer match.
            Reset();
        }

        /// <summary>
        /// Swaps to the other bitmap, then clears that one.
        /// </summary>
        private void SwitchBitmaps()
        {
            bmpIdx = (bmpIdx + 1) % 2;
            bmpGraphics[bmpIdx].Clear(System.Drawing.Color.Transparent);
            // The x coordinates move back one screen to match the copy made below, so the incoming
            // points keep lining up with lastPoint.
            scrollPos -= PointsToDraw;
            lastPoint.X -= PointsToDraw;
            // The copy is done in raw pixels. The right half of the old bitmap, Width pixels wide,
            // becomes the left half of the new one.
            bmpGraphics[bmpIdx].ResetTransform();
            bmpGraphics[bmpIdx].DrawImage(bmp[(bmpIdx + 1) % 2],-Width,0);
            ApplyTransform(bmpIdx);
        }

        /// <summary>
        /// Updates the position of the trace when the "scrolling" option
        /// in the Waveform Settings menu is activated.
        /// </summary>
        /// <returns>Returns the point where data was stored, scrollPos.</returns>
        public Int32 UpdateScrollingData(Point[] points)
        {
            GraphicsPath gp = new GraphicsPath();
            // Switching happens before drawing, so a chunk never runs past the 2 * PointsToDraw
            // edge of the bitmap. A chunk longer than PointsToDraw could still overflow.
            if (scrollPos + points.Length > 2 * PointsToDraw)
            {
                SwitchBitmaps();
            }
            //adjust x-scale to current pos, y-scale from volts to points
            //Also translate so the curves don't fall off the bottom of the view
            for (int i = 0; i < points.Length; i++)
            {
                // Incoming X values are 0-based for each chunk and are shifted onto the running
                // scroll position.
                points[i].X += scrollPos;
                points[i].Y = (Int32)Math.Round((Double)(points[i].Y / this.VoltsPerDivision));
            }

            //connect the sub-divisions: make sure the curves
            //don't break up between draw
            if (lastPoint.Y >= 0)
            {
                gp.AddLine(lastPoint, points[0]);
            }
            gp.AddLines(points);
            // An empty points array throws here, or already at points[0] above.
            lastPoint = points[points.Length - 1];

            bmpGraphics[bmpIdx].DrawPath(ChannelPen, gp);
            gp.Dispose();

            scrollPos += points.Length;
            return scrollPos;
        }

        /// <summary>
        /// Redraws the full-screen trace, with the persisting curves when
        /// persistence is on.
        /// </summary>
        public void UpdateFullScreenData(Point[] points, Boolean persistence)
        {
            GraphicsPath gp = new GraphicsPath();
            bmpGraphics[bmpIdx].Clear(System.Drawing.Color.Transparent);

            if (points != null)
            {
                //y-scale from volts to points using voltage settings
                for (int i = 0; i < points.Length; i++)
                {
                    points[i].Y = (Int32)Math.Round((Double)(points[i].Y / this.VoltsPerDivision));
                }

                //prepare the new path and the last path
                prevPath[0] = curPath;
                // The path is cloned so that later changes by the caller to points cannot alter
                // the stored curve.
                curPath = (Point[])points.Clone();
            }
            else
            {
                // Without new points the oldest slot is cleared, but the current curve is still
                // drawn again.
                prevPath[0] = null;
            }
            

            // The loop runs from the oldest slot down to the newest and shifts each path into the
            // older slot after it is drawn, so nothing is overwritten before it is used.
            for (int i = NumPens-1; i > 0; i--)
            {
                if (prevPath[i-1] != null)
                {
                    //Draw persistence on the previous channels by drawing with gradually more transparent pens
                    if (persistence)
                    {
                        gp.AddLines(prevPath[i-1]);
                        bmpGraphics[bmpIdx].DrawPath(pen[i], gp);
                        gp.Reset();
                    }
                }
            
                //Shift the old curves to the next pen up
                if (i >= 2)
                {
                    prevPath[i-1] = prevPath[i-2];
                }
            }
            
            //Do the current curve
            if (curPath != null)
            {
                gp.AddLines(curPath);
                bmpGraphics[bmpIdx].DrawPath(pen[0], gp);
                // Setting this makes Draw put x = 0 at the left edge of the view.
                scrollPos = PointsToDraw;
            }
            gp.Dispose();
        }        

        /// <summary>
        /// Draws the bitmap at the vertical position verticalPos.
        /// </summary>
        public void Draw(Graphics g, Int32 verticalPos)
        {
            // The bitmap is shifted left by scrollPos in screen pixels, so the newest sample lands
            // at the right edge. For example, Width 500, PointsToDraw 1000, scrollPos 1500 gives x
            // = -250.
            g.DrawImage(bmp[bmpIdx], (Width - ((Single)scrollPos) * ((Single)Width) / PointsToDraw), verticalPos);
        }
    }
}
