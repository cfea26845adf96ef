/*
 * Runs the scope window. On load it connects to the device, calibrates counts per volt from the
 * internal reference, and sets up the buffered drawing panels. Each timer tick pulls new readings
 * into the RawData buffer and either scrolls them into the channel traces (above 20 ms/div) or
 * copies a whole screenful, chosen by trigger search or once enough new readings arrived. Buffer
 * positions put the newest reading at Size - 1, and mostRecentlyDrawnBufferPosition marks the main
 * graph's right edge. While stopped, the mouse pans that edge and reads voltages under the cursor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Deployment.Application;
using System.ComponentModel;
using System.Text;
using System.Drawing.Imaging;

namespace Pololu
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Capacity passed to RawData at load.
        /// </summary>
        private const int memorySize = 120000;
        /// <summary>
        /// Summary path points per pixel of the allData panel, so an 800-pixel-wide panel gets 3200
        /// points.
        /// </summary>
        private const int allDataPointsPerPixel = 4;

        /// <summary>
        /// Pixels kept clear above and below the plot on the main graph, scrollbar and trigger
        /// panels.
        /// </summary>
        private const int topGraphMargin = 10;
        private const int bottomGraphMargin = 10;
        private const int topAllDataMargin = 2;
        private const int bottomAllDataMargin = 2;
        private const int numHorizDivisions = 10;
        /// <summary>
        /// The main graph's height between its margins spans this many divisions of countsPerVolt
        /// units each.
        /// </summary>
        private const int numVertDivisions = 6;
        /// <summary>
        /// InStreamingMode compares ten divisions times ms/div against this, so above 20 ms/div
        /// readings scroll in instead of being drawn a screen at a time.
        /// </summary>
        private const int streamPeriodThreshold = 200;  // streaming mode

        private Sloscope sloscope;
        private Channel channelA;
        private Channel channelB;
        private bool running;
        /// <summary>
        /// Readings across the main graph, set by SetGraphHorizontalSize.
        /// </summary>
        private int graphHorizontalSize = 0;
        private RawData data;

        /// <summary>
        /// Buffer index of the reading at the main graph's right edge; ticks shift it down as new
        /// readings arrive, and MostRecentlyDrawnBoundaryCheck holds it inside the buffer.
        /// </summary>
        private int mostRecentlyDrawnBufferPosition;
        /// <summary>
        /// New readings since the main graph last got a full screen, capped at data.Size - 1;
        /// free-running and triggered redraws wait on it.
        /// </summary>
        private int pointsSinceUpdate;

        /// <summary>
        /// A/D counts per volt from the reference calibration at load; one division of the main
        /// graph is this many units high.
        /// </summary>
        private double countsPerVolt;

        /// <summary>
        /// Summary-strip paths, one point per step of the allData x axis.
        /// </summary>
        private Point[] allDataPathA, allDataPathB;
        /// <summary>
        /// Screenful buffers of graphHorizontalSize + 1 points, refilled by GetData and handed to
        /// the channels.
        /// </summary>
        private Point[] fullScreenA, fullScreenB;

        /// <summary>
        /// Vertical offsets of the traces' zero lines in main-graph units, moved by the scrollbar
        /// handles; both start at 0, the bottom of the plot.
        /// </summary>
        private int vertPosA, vertPosB;
        private GraphicsPath scrollbarAPath, scrollbarBPath;

        /// <summary>
        /// Mouse position for the readout in graph pixels; an X below zero means no readout is
        /// drawn.
        /// </summary>
        private Point analysisPoint = new Point(-1, -1);
        private bool triggerAdjustIsActive = false;

        private bool scrollbarAIsActive = false;
        private bool scrollbarBIsActive = false;
        private bool allDataPanIsActive = false;
        private bool graphDataPanIsActive = false;
        /// <summary>
        /// Pixel x where the current pan step began; it moves only once a step actually shifts the
        /// view.
        /// </summary>
        private int graphDataPanStartX;
        private bool graphDataAnalysisActive = false;
        private bool reset = false;  // keeps track of whether other parts of the GUI are waiting on Reset() to be called

        public Form1()
        {
            // Fixing minimum, maximum and maximized size to the designed size means the panels
            // never leave the size their buffered graphics and transforms were built for at load.
            InitializeComponent();

            // Prevent the window from being resized.
            MaximumSize = Size;
            MinimumSize = Size;
            MaximizedBounds = new Rectangle(0, 0, Size.Width, Size.Height);
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // Update the window's title if this program is running from a ClickOnce deployment.
            if (System.Deployment.Application.ApplicationDeployment.IsNetworkDeployed)
                Text += " (" + ApplicationDeployment.CurrentDeployment.CurrentVersion + ")";

            // Calibration needs the connected device, and countsPerVolt must be set before any
            // vertical transform below, since ApplyVerticalGraphTransform scales by it.
            try
            {
                sloscope = Sloscope.connect();
                // Averages 50 reference readings; for example, 2 mV per count would give 500
                // counts per volt.
                countsPerVolt = 1000 / GetMillivoltsPerCount(50);
            }
            catch (Exception ex)
            {
                // Without a device the form cannot run, so it reports the chain of messages and
                // closes.
                displayException(ex);
                Close();
                return;
            }

            data = new RawData(sloscope, memorySize);

            // Each channel gets a trace width in pixels and a default color, and that color is
            // copied into its swatch panel.
            channelA = new Channel(Color.Yellow, graph.ClientSize.Width);
            colorA.BackColor = channelA.PenColor;

            channelB = new Channel(Color.Cyan, graph.ClientSize.Width);
            colorB.BackColor = channelB.PenColor;

            graph.CreateBufferedGraphics();
            ApplyVerticalGraphTransform(graph);
            graph.BG.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            DrawGridLines();

            scrollbar.CreateBufferedGraphics();
            ApplyVerticalGraphTransform(scrollbar);
            scrollbar.BG.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            scrollbarAPath = new GraphicsPath();
            UpdateScrollbar(scrollbarAPath, vertPosA);
            scrollbarBPath = new GraphicsPath();
            UpdateScrollbar(scrollbarBPath, vertPosB);

            trigger.CreateBufferedGraphics();
            ApplyVerticalGraphTransform(trigger);
            trigger.BG.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            allDataPathA = new Point[allData.ClientSize.Width * allDataPointsPerPixel];
            allDataPathB = new Point[allDataPathA.Length];
            allData.CreateBufferedGraphics();
            // The summary x axis runs over path points and y over 0 to 255, the 8-bit reading
            // range, so raw readings plot without scaling.
            ApplyTransform(allData, topAllDataMargin, bottomAllDataMargin, allDataPathA.Length, 255);
            allData.BG.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            // Setting the indices fires IOA and IOB SelectedIndexChanged, which write the Off
            // output state for both pins to the device, so this must come after connect.
            IOA.SelectedIndex = 0;
            IOB.SelectedIndex = 0;
            triggerMode.SelectedIndex = 0;
        }

        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The channels stay null when load closed the form before creating them, so each is
            // checked.
            if (channelA != null)
                channelA.Dispose();

            if (channelB != null)
                channelB.Dispose();

            if (allData != null)
                allData.Dispose();

            if (graph != null)
                graph.Dispose();

            // sloscope is null after a failed read in a tick; otherwise the device is switched
            // off, and any error is ignored because the window is closing anyway.
            if (sloscope != null)
            {
                try
                {
                    sloscope.state = Sloscope.State.Off;
                }
                catch (Exception)
                {
                    // do nothing
                }
            }
        }

        private void Reset()
        {
            reset = true;  // reset gets called by many different things, so it might be queued up till something else starts
            // While stopped the clear is deferred: the flag stays set and startStopButton_Click
            // calls Reset again on the next run, so stored readings stay browsable until then.
            if (running)
            {
                data.Reset();
                reset = false;
                // Restarting the count makes the next screenful wait for fresh readings.
                pointsSinceUpdate = 0;
            }
        }

        /// <summary>
        /// Returns millivolts per A/D count by averaging samples reference readings, each with its
        /// low six bits shifted off, and dividing a fixed constant by that average; a larger
        /// average means smaller counts. Zero samples gives NaN.
        /// </summary>
        private double GetMillivoltsPerCount(int samples)
        {
            double total = 0;

            // Read the internal reference.
            for (int i = 0; i < samples; i++)
                total += (sloscope.getReferenceVoltage() >> 6);

            double average = total / samples;

            // The internal reference has a fixed voltage, so the size of one count follows from its reading.
            return 4108.047058823529 / average;
        }

        /// <summary>
        /// Readings per screen are samples per millisecond times ms/div times ten divisions: 50
        /// ms/div gives 5000 at 10 kHz and 10000 at 20 kHz.
        /// </summary>
        private void SetGraphHorizontalSize()
        {
            int oldHorizontalSize = graphHorizontalSize;

            if (allAnalogModeRB.Checked)
                graphHorizontalSize = (int)(periodSelection.Value * 10 * numHorizDivisions);
            else
                graphHorizontalSize = (int)(periodSelection.Value * 20 * numHorizDivisions);

            channelA.PointsToDraw = graphHorizontalSize;
            fullScreenA = new Point[graphHorizontalSize + 1];
            channelB.PointsToDraw = graphHorizontalSize;
            fullScreenB = new Point[graphHorizontalSize + 1];

            // While stopped, the right edge moves by half the size change so the view keeps its
            // center; going from 5000 to 10000 moves it 2500 toward newer readings.
            if(!running)
            {
                mostRecentlyDrawnBufferPosition += graphHorizontalSize / 2 - oldHorizontalSize / 2;
                MostRecentlyDrawnBoundaryCheck();
            }
            // Every scale change requests a Reset, which clears the buffer now if running or at
            // the next run.
            Reset();
        }

        private bool InStreamingMode()
        {
            // The default of 50 ms/div gives 500, above 200, so the scope starts in streaming
            // mode; 20 ms/div and below draw whole screens.
            return (int)periodSelection.Value * numHorizDivisions > streamPeriodThreshold;
        }

        // Maps y=0 to the bottom margin of the panel and yMax to its top margin,
        // with x running from 0 to xMax across the panel.
        private void ApplyTransform(CustomPanel panel, int topMargin, int bottomMargin, float xMax, float yMax)
        {
            // The transform is rebuilt from identity each time, so repeated calls don't stack.
            panel.BG.Graphics.ResetTransform();
            panel.BG.Graphics.TranslateTransform(0, panel.ClientSize.Height - bottomMargin);
            // The negative y scale flips the axis so values rise upward; for example, a panel 311
            // pixels high with 10-pixel margins and yMax 600 gives 291/600, about 0.485 pixels per
            // unit.
            panel.BG.Graphics.ScaleTransform((float)panel.ClientSize.Width / xMax, -(float)((double)(panel.ClientSize.Height - bottomMargin - topMargin) / yMax));
        }

        private void ApplyVerticalGraphTransform(CustomPanel panel)
        {
            // Every vertical panel gets the same mapping, so a count value divided by V/div lands
            // at the same height on the graph, scrollbar and trigger panels.
            ApplyTransform(panel, topGraphMargin, bottomGraphMargin, panel.ClientSize.Width, (float)countsPerVolt * numVertDivisions);
        }

        /// <summary>
        /// Rebuilds the handle as a triangle 22 units tall at the left edge, pointing right to
        /// vertPos; it is in graph units, so hit tests must map mouse points through the inverse
        /// transform.
        /// </summary>
        private void UpdateScrollbar(GraphicsPath scrollbarPath, int vertPos)
        {
            scrollbarPath.Reset();
            scrollbarPath.AddLines(new Point[] { 
                new Point(0, vertPos - 11),
                new Point(0, vertPos + 11),
                new Point(scrollbar.Width - 1, vertPos),
            });
            scrollbarPath.CloseFigure();
        }

        private void DrawBufferSummary()
        {
            // Readings summarized per path point; for example, 120000 / 3200 = 37.5.
            float pointsPerPix = (float)data.Size / allDataPathA.Length;
            float rectWidth = 0;
            float rectHorzCenter = 0;
            RectangleF rect = new RectangleF();

            allData.BG.Graphics.Clear(allData.BackColor);

            // represent line on the all data graph that indicates where the part currently on the main screen is located relative to all the data
            if (!running)
            {
                // Sizes the shaded view rectangle in path-point units, with its right edge at the
                // view's right edge; a 5000-reading view at 37.5 per point is about 133 units
                // wide.
                rectWidth = graphHorizontalSize / pointsPerPix;
                rectHorzCenter = mostRecentlyDrawnBufferPosition / pointsPerPix;
                // Height 256 covers the 0 to 255 reading range.
                rect = new RectangleF(rectHorzCenter - rectWidth - 1, 0, rectWidth - 1, 256);
                allData.BG.Graphics.FillRectangle(Brushes.MidnightBlue, rect);
            }

            // Fills both summary paths, starting at buffer index 0 and stepping pointsPerPix
            // readings per point.
            data.GetData(0, pointsPerPix, allDataPathA, allDataPathB);

            GraphicsPath channel = new GraphicsPath();
            channel.AddLines(allDataPathB);

            // B is drawn first so that A's trace lies over it where the two cross.
            Pen thickPen = new Pen(channelB.PenColor, 2);
            allData.BG.Graphics.DrawPath(thickPen, channel);
            thickPen.Dispose();
            channel.Reset();

            channel.AddLines(allDataPathA);
            thickPen = new Pen(channelA.PenColor, 2);
            allData.BG.Graphics.DrawPath(thickPen, channel);
            thickPen.Dispose();
            channel.Dispose();

            // The dotted outline comes after the traces so it stays visible over them.
            if (!running)
            {
                // outline the part currently on the main screen
                Pen whiteDot = new Pen(Color.White);
                whiteDot.DashStyle = DashStyle.Dot;
                allData.BG.Graphics.DrawRectangle(whiteDot, rect.X, rect.Y, rect.Width, rect.Height);
                whiteDot.Dispose();
            }

            // Drawing went into the panel's BG buffer; Invalidate makes the panel repaint from it.
            allData.Invalidate();
        }

        private void DrawGridLines()
        {
            graph.BG.Graphics.Clear(graph.BackColor);

            Pen grayDot = new Pen(Color.Gray);
            grayDot.DashStyle = DashStyle.Dot;
            // One volt of counts is one division in this space, since traces are divided by V/div
            // before drawing.
            float verticalDivisionSize = (float)countsPerVolt;

            // Vertical lines (ms/div)
            for (int i = 1; i <= numHorizDivisions - 1; i++)
                graph.BG.Graphics.DrawLine(grayDot, i * graph.ClientSize.Width / (float)numHorizDivisions, 0, i * graph.ClientSize.Width / (float)numHorizDivisions, numVertDivisions * verticalDivisionSize);

            // Horizontal lines (V/div)
            for (int i = 0; i <= numVertDivisions; i++)
                graph.BG.Graphics.DrawLine(grayDot, 0, verticalDivisionSize * i, graph.ClientSize.Width, (verticalDivisionSize) * i);
            grayDot.Dispose();

            // Vertical position line
            if (scrollbarAIsActive)
                graph.BG.Graphics.DrawLine(Pens.White, 0, vertPosA, graph.ClientSize.Width, vertPosA);
            if (scrollbarBIsActive)
                graph.BG.Graphics.DrawLine(Pens.White, 0, vertPosB, graph.ClientSize.Width, vertPosB);
        }

        // Returns a voltage string from an A/D reading
        private string VoltageString(double count)
        {
            // count is in A/D counts; for example, at 51 counts per volt, 127.5 gives "2.500 V".
            return ((Math.Round(count / countsPerVolt, 3)).ToString("F3") + " V");
        }

        private string TimeString(int idx)
        {
            // Seconds relative to the newest reading at Size - 1, so older indices are negative:
            // at 10 kHz with Size 120000, index 109999 gives -10002 / 10000, shown as "-1.000 s".
            float deltaT = idx - data.Size - 1;
            if (allAnalogModeRB.Checked)
                deltaT /= 10000;
            else
                deltaT /= 20000;
            return ((Math.Round(deltaT, 3)).ToString("F3") + " s");
        }

        private void UpdateTimer_Tick(object sender, EventArgs e)
        {
            // sloscope is null after a failed read, so any tick before the close completes does
            // nothing.
            if (sloscope == null)
                return;

            int numPoints = 0;
            if (running)
            {
                try
                {
                    // ReadExisting returns how many new readings entered the buffer; any failure
                    // is treated as a lost device.
                    numPoints = data.ReadExisting();
                }
                catch (Exception ex)
                {
                    sloscope = null;
                    displayException(ex);
                    Close();
                    return;
                }

                pointsSinceUpdate += numPoints;
                // Both counts are capped at Size - 1, so a burst larger than the buffer can't push
                // indices past its start.
                if (pointsSinceUpdate >= data.Size)
                    pointsSinceUpdate = data.Size - 1;

                if (numPoints >= data.Size)
                    numPoints = data.Size - 1;
                // New readings move the shown ones numPoints indices lower, so the right edge
                // follows them to stay on the same readings.
                mostRecentlyDrawnBufferPosition -= numPoints;
                MostRecentlyDrawnBoundaryCheck();
            }
            DrawBufferSummary();

            // Streaming happens only while running; a stopped scope in the streaming range still
            // shows whole screens so it can be panned.
            if (InStreamingMode() && running)
            {
                if (numPoints != 0)
                {
                    pointsSinceUpdate = 0;

                    // Only the newest readings, at most one screenful, scroll into the traces; for
                    // example, 400 new readings on a 5000-wide screen append 400 points.
                    Point[] newPathA = new Point[Math.Min(numPoints, graphHorizontalSize)];
                    Point[] newPathB = new Point[newPathA.Length];
                    data.GetData(data.Size - 1 - newPathA.Length, 1, newPathA, newPathB);

                    channelA.UpdateScrollingData(newPathA);
                    channelB.UpdateScrollingData(newPathB);

                    mostRecentlyDrawnBufferPosition = data.Size - 1;
                }
            }
            else // not in streaming mode
            {
                bool updateGraphics = false;

                // zero or more new complete lines are available
                if (!running)
                {
                    // While stopped, the screen is rebuilt every tick from the view's right edge,
                    // so panning takes effect on the next tick.
                    data.GetData(mostRecentlyDrawnBufferPosition, -1, fullScreenA, fullScreenB);
                    updateGraphics = true;
                }
                else if (triggerMode.SelectedIndex != 0)
                {
                    // find the data to display...
                    int dataPosition = data.GetTriggerIdx(data.Size - graphHorizontalSize / 2 - 1, numPoints, (int)Math.Round((double)triggerLevel.Value * countsPerVolt / 1000), triggerMode.SelectedIndex == 1, triggerA.Checked);
                    // The trigger level is converted from mV to counts, the search starts half a
                    // screen back from the newest reading, and the trigger lands mid-screen; the
                    // screen is taken only if it starts within readings that arrived since the
                    // last update. For example, with screen 5000, pointsSinceUpdate 6000 and Size
                    // 120000, a trigger at 117000 gives start 114500, which is at least 114000, so
                    // readings 114500 to 119499 are shown.
                    if (dataPosition - graphHorizontalSize / 2 >= data.Size - pointsSinceUpdate)
                    {
                        dataPosition -= graphHorizontalSize / 2;
                        data.GetData(dataPosition, 1, fullScreenA, fullScreenB);
                        pointsSinceUpdate = 0;
                        mostRecentlyDrawnBufferPosition = dataPosition + graphHorizontalSize - 1;
                        updateGraphics = true;
                    }
                }
                else if (pointsSinceUpdate >= graphHorizontalSize)
                {
                    // In free-running mode, once a full screen of new readings has arrived, the
                    // newest screen is shown.
                    data.GetData(data.Size - 1, -1, fullScreenA, fullScreenB);
                    pointsSinceUpdate = 0;
                    mostRecentlyDrawnBufferPosition = data.Size - 1;
                    updateGraphics = true;
                }

                if (updateGraphics)
                {
                    channelA.UpdateFullScreenData(fullScreenA, persistenceCB.Checked && running);
                    channelB.UpdateFullScreenData(fullScreenB, persistenceCB.Checked && running);
                }
                else
                {
                    // Null is passed when no new screen was taken this tick; persistence applies
                    // only while running.
                    channelA.UpdateFullScreenData(null, persistenceCB.Checked && running);
                    channelB.UpdateFullScreenData(null, persistenceCB.Checked && running);
                }
            }

            // Order matters: the grid clears the graph, then the trigger line, B, A on top, and
            // the readout last so it stays over the traces.
            DrawGridLines();
            DrawTriggerLevel();
            channelB.Draw(graph.BG.Graphics, vertPosB - 1);
            channelA.Draw(graph.BG.Graphics, vertPosA - 1);
            DrawAnalysisPoint();
            graph.Invalidate();

            DrawScrollbars();
            UpdateMaxAndMin();
        }

        private void DrawAnalysisPoint()
        {
            // No readout is drawn while panning or when the mouse is off the graph.
            if (analysisPoint.X < 0 || graphDataPanIsActive)
                return;
            Matrix transform;
            Point[] myPoint = new Point[] { analysisPoint };
            transform = channelA.Transform.Clone();  // the channel B and channel A transforms are the same
            // Inverting maps the mouse pixel back to a trace x, which is the reading's offset
            // within the screen.
            transform.Invert();
            transform.TransformPoints(myPoint);
            transform.Dispose();

            // a point must always be in view for this analysis to work, so to find the corresponding point in the
            // SLO-scope's buffer, we can just say that the point it is at the right edge of the screen
            int bufferIdx = mostRecentlyDrawnBufferPosition - (graphHorizontalSize - myPoint[0].X);
            // bufferIdx counts back from the right edge: with the edge at 119499 and a 5000-wide
            // screen, trace x 4000 reads index 118499.
            Sloscope.Reading reading = data.GetData(bufferIdx);

            // draw an X under the cursor and get the channel A voltage for the point we're looking at
            float height;
            Pen crosshairPen = new Pen(Color.FromArgb(180, Color.White), 3);

            // Heights use the same scaling as the traces, counts over V/div plus the zero offset,
            // in graph units.
            height = reading.channelB / (float)voltsPerDivB.Value + vertPosB;
            graph.BG.Graphics.DrawLine(crosshairPen, analysisPoint.X - 5, height - 5, analysisPoint.X + 5, height + 5);
            graph.BG.Graphics.DrawLine(crosshairPen, analysisPoint.X - 5, height + 5, analysisPoint.X + 5, height - 5);

            height = reading.channelA / (float)voltsPerDivA.Value + vertPosA;
            graph.BG.Graphics.DrawLine(crosshairPen, analysisPoint.X - 5, height - 5, analysisPoint.X + 5, height + 5);
            graph.BG.Graphics.DrawLine(crosshairPen, analysisPoint.X - 5, height + 5, analysisPoint.X + 5, height - 5);
            crosshairPen.Dispose();

            // Text is placed in pixels, so the transform is cleared here and restored at the end
            // by ApplyVerticalGraphTransform.
            graph.BG.Graphics.ResetTransform();

            string timeString = "T: " + TimeString(bufferIdx);
            SizeF size = graph.BG.Graphics.MeasureString(timeString, SystemFonts.DefaultFont);
            // The box is as wide as the time label and tall enough for three lines of its height.
            PointF corner = new PointF(size.Width + 5, (size.Height + 5) * 3 + 5);

            LinearGradientBrush backgroundBrush = new LinearGradientBrush(new PointF(0, 0),
                corner, Color.FromArgb(155, Color.MidnightBlue), Color.FromArgb(155, Color.LightBlue));
            graph.BG.Graphics.FillRectangle(backgroundBrush, 0, 0, corner.X, corner.Y);
            backgroundBrush.Dispose();

            graph.BG.Graphics.DrawString("A: " + VoltageString(reading.channelA), SystemFonts.DefaultFont, Brushes.White, 5, 5);
            graph.BG.Graphics.DrawString("B: " + VoltageString(reading.channelB), SystemFonts.DefaultFont, Brushes.White, 5, 5 + size.Height + 5);
            graph.BG.Graphics.DrawString(timeString, SystemFonts.DefaultFont, Brushes.White, 5, 5 + (size.Height + 5) * 2);

            ApplyVerticalGraphTransform(graph);
        }

        private void DrawScrollbars()
        {
            UpdateScrollbar(scrollbarAPath, vertPosA);
            UpdateScrollbar(scrollbarBPath, vertPosB);

            PointF[] points = new PointF[2] {
                new PointF(0, vertPosA),
                new PointF(0, vertPosB)
            };
            // Graphics.Transform returns a copy; here it maps the handle tips to pixels so the
            // letters, drawn untransformed, line up with them.
            scrollbar.BG.Graphics.Transform.TransformPoints(points);

            scrollbar.BG.Graphics.Clear(scrollbar.BackColor);

            // B scrollbar
            using (SolidBrush brush = new SolidBrush(channelB.PenColor))
                scrollbar.BG.Graphics.FillPath(brush, scrollbarBPath);
            scrollbar.BG.Graphics.DrawPath(Pens.Black, scrollbarBPath);
            // Reset so the letter draws in pixels, then the graph mapping is restored for the A
            // handle.
            scrollbar.BG.Graphics.ResetTransform();
            scrollbar.BG.Graphics.DrawString("B", SystemFonts.SmallCaptionFont, Brushes.Black, new PointF(0, points[1].Y - 7f));
            
            ApplyVerticalGraphTransform(scrollbar);

            // A Scrollbar
            using (SolidBrush brush = new SolidBrush(channelA.PenColor))
                scrollbar.BG.Graphics.FillPath(brush, scrollbarAPath);
            scrollbar.BG.Graphics.DrawPath(Pens.Black, scrollbarAPath);
            scrollbar.BG.Graphics.ResetTransform();
            scrollbar.BG.Graphics.DrawString("A", SystemFonts.SmallCaptionFont, Brushes.Black, new PointF(0, points[0].Y - 7f));
            ApplyVerticalGraphTransform(scrollbar);

            scrollbar.Invalidate();
        }

        private void DrawTriggerLevel()
        {
            trigger.BG.Graphics.Clear(trigger.BackColor);

            Pen pen;
            // Converts millivolts to counts, then to graph units; for example, 2500 mV at 1 V/div
            // sits 2.5 divisions above the chosen channel's zero.
            float height = (float)countsPerVolt * (float)triggerLevel.Value / 1000;

            if (triggerA.Checked)
            {
                pen = new Pen(channelA.PenColor, 3);
                height = height / (float)voltsPerDivA.Value + vertPosA;
            }
            else
            {
                pen = new Pen(channelB.PenColor, 3);
                height = height / (float)voltsPerDivB.Value + vertPosB;
            }

            // A wider black line under the colored one outlines it.
            Pen thickBlack = new Pen(Color.Black, 5);

            trigger.BG.Graphics.DrawLine(thickBlack, 0, height, trigger.ClientSize.Width - 2, height);
            trigger.BG.Graphics.DrawLine(pen, 0, height, trigger.ClientSize.Width - 2, height);

            thickBlack.Dispose();
            pen.Dispose();

            trigger.Invalidate();

            // While dragging, a dotted green line also crosses the main graph at the level; this
            // runs after DrawGridLines so the clear does not erase it.
            if (triggerAdjustIsActive)
            {
                pen = new Pen(Color.Green, 3);
                pen.DashStyle = DashStyle.Dot;
                graph.BG.Graphics.DrawLine(pen, 0, height, graph.ClientSize.Width, height);
                pen.Dispose();
            }
        }

        private void UpdateMaxAndMin()
        {
            // channel B
            int[] extremes = channelB.MaxYAndMinY;
            // A negative maximum hides both labels.
            if (extremes[0] < 0)
            {
                maxB.Visible = false;
                minB.Visible = false;
            }
            else
            {
                // The trace holds readings divided by V/div, so they are multiplied back.
                maxB.Text = "Max B: " + VoltageString(extremes[0] * (double)voltsPerDivB.Value);
                minB.Text = "Min B: " + VoltageString(extremes[1] * (double)voltsPerDivB.Value);
                maxB.Visible = true;
                minB.Visible = true;
            }

            // channel A
            extremes = channelA.MaxYAndMinY;
            if (extremes[0] < 0)
            {
                maxA.Visible = false;
                minA.Visible = false; ;
            }
            else
            {
                maxA.Text = "Max A: " + VoltageString(extremes[0] * (double)voltsPerDivA.Value);
                minA.Text = "Min A: " + VoltageString(extremes[1] * (double)voltsPerDivA.Value);
                maxA.Visible = true;
                minA.Visible = true;
            }
        }

        private void periodSelection_ValueChanged(object sender, EventArgs e)
        {
            SetGraphHorizontalSize();  // this also calls Reset()
            // Persistence only affects whole-screen drawing, so it is disabled in the streaming
            // range.
            persistenceCB.Enabled = !InStreamingMode();
            persistenceTime.Enabled = persistenceCB.Enabled;
        }

        private void startStopButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (!running)
                {
                    // running is set first because Reset only clears while running, so a deferred
                    // reset happens now.
                    running = true;
                    if (reset)
                        Reset();
                    startStopButton.Text = "Stop";
                    if (allAnalogModeRB.Checked)
                        sloscope.state = Sloscope.State.TwoAnalog;
                    else
                        sloscope.state = Sloscope.State.OneAnalogOneDigital;
                    // The screen size is recomputed here because the mode just chosen sets the
                    // sample rate.
                    SetGraphHorizontalSize();
                    updateTimer.Start();
                    allDataPanIsActive = false;
                    saveButton.Enabled = false;
                    // Pins can only be switched to outputs while running; stopping returns them to
                    // inputs.
                    IOA.Enabled = true;
                    IOB.Enabled = true;
                    pointsSinceUpdate = 0;
                }
                else
                {
                    running = false;
                    startStopButton.Text = "Run";
                    saveButton.Enabled = true;
                    // A stop before the first tick would leave the view outside the buffer.
                    MostRecentlyDrawnBoundaryCheck();

                    IOA.SelectedIndex = 0;
                    IOA.Enabled = false;
                    IOB.SelectedIndex = 0;
                    IOB.Enabled = false;

                    // The device is switched off last, so the IO reset above has already sent the
                    // pin-off states.
                    sloscope.state = Sloscope.State.Off;
                }
            }
            catch (Exception ex)
            {
                displayException(ex);
                Close();
                return;
            }
        }

        private void voltsPerDivA_ValueChanged(object sender, EventArgs e)
        {
            // In streaming mode the scrolled history was drawn at the old scale, so the channel is
            // reset.
            channelA.VoltsPerDivision = (float)voltsPerDivA.Value;
            if (InStreamingMode())
                channelA.Reset();
        }

        private void voltsPerDivB_ValueChanged(object sender, EventArgs e)
        {
            channelB.VoltsPerDivision = (float)voltsPerDivB.Value;
            if (InStreamingMode())
                channelB.Reset();
        }

        private void scrollbar_MouseDown(object sender, MouseEventArgs e)
        {
            Point[] location = new Point[1] { e.Location };
            Matrix transform;

            // The inverse of the scrollbar transform turns the click into graph units, the space
            // the handle paths are built in.
            transform = scrollbar.BG.Graphics.Transform;
            transform.Invert();

            transform.TransformPoints(location);

            // A is tested first, so where the handles overlap A is grabbed.
            RectangleF bounds = scrollbarAPath.GetBounds();
            if (bounds.Contains(location[0]))
            {
                scrollbarAIsActive = true;
            }
            else 
            {
                bounds = scrollbarBPath.GetBounds();
                if (bounds.Contains(location[0]))
                    scrollbarBIsActive = true;
            }
        }

        private void scrollbar_MouseMove(object sender, MouseEventArgs e)
        {
            if (!scrollbarAIsActive && !scrollbarBIsActive)
                return;
            Point mousePos = e.Location;
            // Clamping to 9 and Height - 9 pixels keeps the handle within the 10-pixel margins.
            if (mousePos.Y < 9)
                mousePos.Y = 9;
            else if (mousePos.Y > scrollbar.ClientSize.Height - 10 + 1)
                mousePos.Y = scrollbar.ClientSize.Height - 10 + 1;

            Point[] location = new Point[1] { mousePos };
            Matrix transform;

            transform = scrollbar.BG.Graphics.Transform;
            transform.Invert();

            transform.TransformPoints(location);

            // If both flags were set, A would win; MouseDown sets at most one of them.
            if (scrollbarAIsActive)
                vertPosA = location[0].Y;
            else
                vertPosB = location[0].Y;
        }

        private void scrollbar_MouseUp(object sender, MouseEventArgs e)
        {
            scrollbarAIsActive = false;
            scrollbarBIsActive = false;
        }

        private void allAnalogModeRB_CheckedChanged(object sender, EventArgs e)
        {
            // This fires when either radio changes, since checking one unchecks the other.
            // Clearing running makes the start handler take its start branch, which restarts the
            // device in the new mode with a new screen size.
            if (running)
            {
                running = false;
                startStopButton_Click(null, null);
            }
        }

        // check to make sure the specified index is valid in the buffer
        private void MostRecentlyDrawnBoundaryCheck()
        {
            // Clamps to graphHorizontalSize + 1 through Size - 1 so a full screen ending here
            // stays in the buffer; the lower bound is applied last and wins if the screen is wider
            // than the buffer. For example, a 5000 screen gives a minimum of 5001.
            if (mostRecentlyDrawnBufferPosition >= data.Size)
                mostRecentlyDrawnBufferPosition = data.Size - 1;
            if (mostRecentlyDrawnBufferPosition <= graphHorizontalSize)
                mostRecentlyDrawnBufferPosition = graphHorizontalSize + 1;
        }

        // center the main graph on the given position of the summary graph
        private void updateMostRecentlyDrawnBufferPosition(int x)
        {
            // Pixel x maps proportionally into the buffer, and half a screen is added so that x
            // becomes the center: with Size 120000 and width 800, x 400 gives 62500 for a 5000
            // screen.
            mostRecentlyDrawnBufferPosition = (int)((float)data.Size * x / allData.ClientSize.Width + (graphHorizontalSize / 2));
            MostRecentlyDrawnBoundaryCheck();
        }

        private void allData_MouseDown(object sender, MouseEventArgs e)
        {
            // Panning browses stored readings, so it is ignored while running.
            if (running)
                return;
            allDataPanIsActive = true;
            updateMostRecentlyDrawnBufferPosition(e.X);
        }

        private void allData_MouseMove(object sender, MouseEventArgs e)
        {
            if (running || !allDataPanIsActive)
                return;
            updateMostRecentlyDrawnBufferPosition(e.X);
        }

        private void allData_MouseUp(object sender, MouseEventArgs e)
        {
            if (running)
                return;
            allDataPanIsActive = false;
        }

        private void graph_MouseDown(object sender, MouseEventArgs e)
        {
            if (running)
                return;

            if (e.Button == MouseButtons.Right)
            {
                // A right click toggles the cursor readout; a left click starts a pan.
                graphDataAnalysisActive = !graphDataAnalysisActive;
            }
            else if (e.Button == MouseButtons.Left)
            {
                graphDataPanIsActive = true;
                graphDataPanStartX = e.X;
                Cursor = Cursors.Hand;
            }
        }

        private void graph_MouseMove(object sender, MouseEventArgs e)
        {
            if (running)
                return;

            if (graphDataPanIsActive)
            {
                // Pixel motion is converted to readings with integer math: a 5000-reading screen
                // on 800 pixels gives 6 per pixel. The start x moves only when the step is
                // nonzero, so slow drags accumulate instead of being lost. Dragging left moves the
                // view toward newer readings.
                int diff = (graphDataPanStartX - e.X) * graphHorizontalSize / graph.ClientSize.Width;
                if (diff != 0)
                    graphDataPanStartX = e.X;

                mostRecentlyDrawnBufferPosition += diff;
                MostRecentlyDrawnBoundaryCheck();
            }
            else if (graphDataAnalysisActive)
            {
                analysisPoint = e.Location;
            }
        }

        private void graph_MouseUp(object sender, MouseEventArgs e)
        {
            if (running)
                return;

            graphDataPanIsActive = false;
            Cursor = Cursors.Default;
        }

        private void persistenceTime_ValueChanged(object sender, EventArgs e)
        {
            // The persistence length setting, 1 to 10, goes to both channels.
            channelA.NumPens = (int)persistenceTime.Value;
            channelB.NumPens = (int)persistenceTime.Value;
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            // The window is captured from the screen before the save dialog opens, so the dialog
            // is not in the image; the time stamp is drawn onto the copy.
            Bitmap memoryImage = new Bitmap(Width, Height);
            Graphics memoryGraphics = Graphics.FromImage(memoryImage);
            memoryGraphics.CopyFromScreen(Location, new Point(0, 0), Size);
            memoryGraphics.DrawString(DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString(), SystemFonts.CaptionFont, SystemBrushes.ActiveCaptionText, 250, 8);
            memoryGraphics.Dispose();

            // Cancelling discards the capture.
            if(saveFileDialog.ShowDialog() == DialogResult.OK)
                memoryImage.Save(saveFileDialog.FileName, ImageFormat.Png);
            memoryImage.Dispose();
        }

        private void colorA_MouseClick(object sender, MouseEventArgs e)
        {
            colorDialog.Color = colorA.BackColor;
            if (colorDialog.ShowDialog() == DialogResult.OK)
            {
                colorA.BackColor = colorDialog.Color;
                // The channel is reset after the color change, so its trace restarts in the new
                // color.
                channelA.PenColor = colorDialog.Color;
                channelA.Reset();
            }
        }

        private void colorB_MouseClick(object sender, MouseEventArgs e)
        {
            colorDialog.Color = colorB.BackColor;
            if (colorDialog.ShowDialog() == DialogResult.OK)
            {
                colorB.BackColor = colorDialog.Color;
                channelB.PenColor = colorDialog.Color;
                channelB.Reset();
            }
        }

        private void IOA_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Index 0 is Input: the pin output is turned off, and the high box is cleared and
                // disabled.
                if (((ComboBox)sender).SelectedIndex == 0)
                {
                    sloscope.channelAOutputState = Sloscope.OutputState.Off;
                    outputStateHighA.Checked = false;
                    outputStateHighA.Enabled = false;
                }
                else
                {
                    // Output needs confirmation; cancelling sets the index back to 0, which
                    // reenters this handler and turns the output off.
                    bool ok = warningWithCancel("Warning: You are about to make pin A an output.  Please make sure\r\nyou are not currently using pin A as an input!", "Pin A Output Warning");
                    if (ok)
                    {
                        outputStateHighA.Enabled = true;
                        // The pin starts at the level the checkbox already shows.
                        if (outputStateHighA.Checked)
                            sloscope.channelAOutputState = Sloscope.OutputState.High;
                        else
                            sloscope.channelAOutputState = Sloscope.OutputState.Low;
                    }
                    else
                        IOA.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                displayException(ex);
            }
        }

        private void IOB_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Follows the same flow as IOA_SelectedIndexChanged, for pin B.
                if (((ComboBox)sender).SelectedIndex == 0)
                {
                    sloscope.channelBOutputState = Sloscope.OutputState.Off;
                    outputStateHighB.Checked = false;
                    outputStateHighB.Enabled = false;
                }
                else
                {
                    bool ok = warningWithCancel("Warning: You are about to make pin B an output.  Please make sure\r\nyou are not currently using pin B as an input!", "Pin B Output Warning");
                    if (ok)
                    {
                        outputStateHighB.Enabled = true;
                        if (outputStateHighB.Checked)
                            sloscope.channelBOutputState = Sloscope.OutputState.High;
                        else
                            sloscope.channelBOutputState = Sloscope.OutputState.Low;
                    }
                    else
                        IOB.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                displayException(ex);
            }
        }

        private void outputStateHighA_CheckedChanged(object sender, EventArgs e)
        {
            // Level changes reach the device only while running with the pin set as an output.
            if (!running || IOA.SelectedIndex == 0)
                return;
            try
            {
                if (outputStateHighA.Checked)
                    sloscope.channelAOutputState = Sloscope.OutputState.High;
                else
                    sloscope.channelAOutputState = Sloscope.OutputState.Low;
            }
            catch (Exception ex)
            {
                displayException(ex);
            }
        }

        private void outputStateHighB_CheckedChanged(object sender, EventArgs e)
        {
            if (!running || IOB.SelectedIndex == 0)
                return;
            try
            {
                if (outputStateHighB.Checked)
                    sloscope.channelBOutputState = Sloscope.OutputState.High;
                else
                    sloscope.channelBOutputState = Sloscope.OutputState.Low;
            }
            catch (Exception ex)
            {
                displayException(ex);
            }
        }

        private void graph_MouseEnter(object sender, EventArgs e)
        {
            // Entering the stopped graph turns the readout on; leaving it turns the readout off
            // and clears the point.
            if (!running)
                graphDataAnalysisActive = true;
        }

        private void graph_MouseLeave(object sender, EventArgs e)
        {
            if (!running && graphDataAnalysisActive)
            {
                graphDataAnalysisActive = false;
                analysisPoint = new Point(-1, -1);
            }
        }

        private void UpdateTriggerLevel(Point screenPt)
        {
            // This is the inverse of DrawTriggerLevel: the mouse height in graph units minus the
            // zero offset, times V/div, gives counts, which are then converted to millivolts.
            Point[] mouseVertPos = new Point[1] { screenPt };
            Matrix transform = trigger.BG.Graphics.Transform;
            transform.Invert();
            transform.TransformPoints(mouseVertPos);
            decimal level;
            if (triggerA.Checked)
                level = (decimal)(Math.Round((mouseVertPos[0].Y - vertPosA) * 1000 * (double)voltsPerDivA.Value / countsPerVolt));
            else
                level = (decimal)(Math.Round((mouseVertPos[0].Y - vertPosB) * 1000 * (double)voltsPerDivB.Value / countsPerVolt));
            // Clamped because NumericUpDown.Value throws when set outside Minimum to Maximum, here
            // 0 to 5000 mV.
            if (level > triggerLevel.Maximum)
                level = triggerLevel.Maximum;
            if (level < triggerLevel.Minimum)
                level = triggerLevel.Minimum;
            triggerLevel.Value = level;
        }

        private void trigger_MouseDown(object sender, MouseEventArgs e)
        {
            // Pressing on the trigger strip sets the level and, while held, shows the level line
            // on the graph.
            triggerAdjustIsActive = true;
            UpdateTriggerLevel(e.Location);
        }

        private void trigger_MouseMove(object sender, MouseEventArgs e)
        {
            if (!triggerAdjustIsActive)
                return;
            UpdateTriggerLevel(e.Location);
        }

        private void trigger_MouseUp(object sender, MouseEventArgs e)
        {
            triggerAdjustIsActive = false;
        }

        public static string convertExceptionToString(Exception exception)
        {
            // Build a message that includes the exception's message, the inner exception's message, etc.
            StringBuilder output = new StringBuilder();
            // Walks the InnerException chain; each message is followed by two spaces, and the
            // final Trim drops the trailing ones.
            do
            {
                output.Append(exception.Message + "  ");

                // Win32 errors also show their native code in hex.
                if (exception is Win32Exception)
                    output.Append("Error code 0x" + ((Win32Exception)exception).NativeErrorCode.ToString("x") + ".  ");

                exception = exception.InnerException;
            } while (exception != null);

            return output.ToString().Trim();
        }

        public void displayException(string broadErrorSentence)
        {
            displayException(new Exception(broadErrorSentence));
        }

        public void displayException(Exception exception, string broadErrorSentence)
        {
            // The broad sentence comes first in the message, with the cause's messages after it.
            displayException(new Exception(broadErrorSentence, exception));
        }

        public void displayException(Exception exception)
        {
            // Build a message that includes the exception's message, the inner exception's message, etc.
            string message = convertExceptionToString(exception);

            // The window title is used as the box caption.
            MessageBox.Show(message, Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        // Display an exclamation point warning message with the options OK and Cancel.  Returns true if
        // the user selects OK and false if the user selected Cancel.
        public bool warningWithCancel(string text, string caption)
        {
            return (DialogResult.OK == MessageBox.Show(text, Text + " " + caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning));
        }

        // Displays a question with the options OK and Cancel.  Returns true the user selects OK
        // and false if the user selected Cancel.
        public bool confirm(string question, string caption)
        {
            // Unlike warningWithCancel, Cancel is the default button, so pressing Enter does not
            // confirm.
            return (DialogResult.OK == MessageBox.Show(question, Text + " " + caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2));
        }
    }
}
