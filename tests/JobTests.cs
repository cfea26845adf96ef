/*
 * Drives the window through whole user jobs, one test per job. Each test first writes readings to
 * a temporary file named by the SCOPE_SIGNAL variable, through Open or Signal, and only then
 * builds Form1 or connects, so the device layer reads that file. The test then clicks, sets
 * controls or sends mouse events, and uses RunUntil to pump the message loop until the timer has
 * done its work. Results are read from private fields by reflection and from pixels of the panels'
 * back buffers. Answer must be armed before any action that opens a modal box, because its timer
 * is what closes that box.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using static Pololu.Harness;

namespace Pololu
{
    /// <summary>One test for each job in shared/jobs.md, through Form1 as Program opens it.</summary>
    public class JobTests
    {
        /// <summary>
        /// Expected calibration. With these numbers it is about 51.12 counts per volt, so a reading
        /// of 200 is about 3.912 V. It matches the reference reading of 210 &lt;&lt; 6 that the
        /// device test below checks.
        /// </summary>
        const double countsPerVolt = 210 * 1000 / 4108.047058823529;

        /// <summary>
        /// Holds the channel's last full screen of points, or null while nothing has been drawn or
        /// while the channel is scrolling.
        /// </summary>
        static Point[] Screen(Channel channel)
        {
            return Get<Point[]>(channel, "curPath");
        }

        /// <summary>
        /// Slot Size - 1 holds the newest reading that RawData has taken in.
        /// </summary>
        static Sloscope.Reading Newest(Form1 form)
        {
            return Data(form).GetData(Data(form).Size - 1);
        }

        [Fact]
        public void StartConnectsAndCalibratesFromTheReference()
        {
            // The device layer is expected to replay the file's lines in a loop, so a single line
            // gives a constant signal.
            using (Form1 form = Open(100, 100))
            {
                Assert.True(form.Visible);
                // Compared to six decimal places.
                Assert.Equal(countsPerVolt, Get<double>(form, "countsPerVolt"), 6);
            }

            // With no signal file set, connecting finds no device. Answer is armed before Form1 is
            // built because the error box is modal and would block the test until closed.
            Environment.SetEnvironmentVariable("SCOPE_SIGNAL", null);
            Dialog message = Answer("OK");
            var lonely = new Form1();
            lonely.Show();
            // Pumping messages lets Answer's 20 ms timer find the modal box and press OK.
            RunUntil(() => message.Message != null);
            Application.DoEvents();
            Assert.StartsWith("No sloscope was found.", message.Message);
            // After the error the form is expected to close itself rather than show.
            Assert.False(lonely.Visible);
        }

        [Fact]
        public void RunReadsAndDrawsAndStopTurnsTheDeviceOff()
        {
            using (Form1 form = Open(200, 50))
            {
                // Stopped before the first tick, the ticks that follow still draw.
                Click(form, "startStopButton");
                Click(form, "startStopButton");
                Thread.Sleep(100);
                Application.DoEvents();

                // This is a fresh start after the stop above. The device must reach TwoAnalog at
                // once and then deliver the file's values 200 and 50.
                Click(form, "startStopButton");
                Assert.Equal(Sloscope.State.TwoAnalog, Device(form).state);
                RunUntil(() => Newest(form).channelA == 200 && Newest(form).channelB == 50);
                // Shade accepts dimmed antialiased pixels of the colour. The threshold of more
                // than 100 pixels means a real trace is drawn in each panel, not a stray dot.
                RunUntil(() => Count(Snapshot(Find<CustomPanel>(form, "graph")), Shade(Color.Cyan)) > 100
                    && Count(Snapshot(Find<CustomPanel>(form, "allData")), Shade(Color.Yellow)) > 100);

                // Making pin A an output opens a warning box. OK is queued first so the change
                // goes through.
                Answer("OK");
                Find<ComboBox>(form, "IOA").SelectedIndex = 1;
                Assert.Equal(Sloscope.OutputState.Low, Device(form).channelAOutputState);

                // Stopping is expected to turn the device off, enable Save, and put pin A back to
                // input with its output Off.
                Click(form, "startStopButton");
                Assert.Equal(Sloscope.State.Off, Device(form).state);
                Assert.True(Find<Button>(form, "saveButton").Enabled);
                Assert.Equal(0, Find<ComboBox>(form, "IOA").SelectedIndex);
                Assert.Equal(Sloscope.OutputState.Off, Device(form).channelAOutputState);
            }
        }

        [Fact]
        public void HorizontalScaleDrawsWholeScreensUpTo20MsPerDivAndScrollsAbove()
        {
            using (Form1 form = Open(200, 50))
            {
                var period = Find<NumericUpDown>(form, "periodSelection");
                var channelA = Get<Channel>(form, "channelA");
                period.Value = 20;
                Click(form, "startStopButton");
                RunUntil(() => Screen(channelA) != null);
                // At 20 per division a whole screen is drawn as one path of 2001 points, and
                // persistence is allowed.
                Assert.Equal(2001, Screen(channelA).Length);
                Assert.True(Find<CheckBox>(form, "persistenceCB").Enabled);

                period.Value = 21;
                // At 21 the graph width becomes 2100, which is 100 times the period value.
                // Persistence is disabled, the channel scrolls, and it no longer keeps a
                // full-screen path.
                Assert.Equal(2100, Get<int>(form, "graphHorizontalSize"));
                Assert.False(Find<CheckBox>(form, "persistenceCB").Enabled);
                RunUntil(() => Get<int>(channelA, "scrollPos") > 0);
                Assert.Null(Screen(channelA));
            }
        }

        [Fact]
        public void SwitchingModeWhileRunningRestartsAt20KHz()
        {
            using (Form1 form = Open(200, 50))
            {
                Click(form, "startStopButton");
                // In two-analog mode the graph holds 5000 points.
                Assert.Equal(5000, Get<int>(form, "graphHorizontalSize"));

                // Switching mode while running is expected to change the device state and double
                // the width to 10000 without stopping, so the button still reads Stop.
                Find<RadioButton>(form, "analogAndDigitalModeRB").Checked = true;
                Assert.Equal(Sloscope.State.OneAnalogOneDigital, Device(form).state);
                Assert.Equal(10000, Get<int>(form, "graphHorizontalSize"));
                Assert.Equal("Stop", Find<Button>(form, "startStopButton").Text);
            }
        }

        [Fact]
        public void EachTraceIsScaledByItsVoltsPerDivision()
        {
            using (Form1 form = Open(200, 200))
            {
                Find<NumericUpDown>(form, "periodSelection").Value = 10;
                Find<NumericUpDown>(form, "voltsPerDivA").Value = 2;
                Click(form, "startStopButton");
                RunUntil(() => Screen(Get<Channel>(form, "channelB")) != null);
                // Both channels read 200. A at 2 volts per division reports 200 / 2 = 100, while B
                // at its default still reports 200.
                Assert.Equal(new[] { 100, 100 }, Get<Channel>(form, "channelA").MaxYAndMinY);
                Assert.Equal(new[] { 200, 200 }, Get<Channel>(form, "channelB").MaxYAndMinY);
            }
        }

        [Fact]
        public void TriggerCentresTheScreenOnTheEdgeAndTheStripSetsTheLevel()
        {
            // The square wave has 100 readings: A is 20 for the first 50 and 220 after, and B
            // stays at 0.
            int[] square = Enumerable.Range(0, 100).SelectMany(i => new[] { i < 50 ? 20 : 220, 0 }).ToArray();
            using (Form1 form = Open(square))
            {
                Find<NumericUpDown>(form, "periodSelection").Value = 1;
                Find<ComboBox>(form, "triggerMode").SelectedIndex = 1;
                Click(form, "startStopButton");
                var channelA = Get<Channel>(form, "channelA");
                RunUntil(() => Screen(channelA) != null);
                // With triggering on, the screen is expected to place the edge between points 49
                // and 50. The Y values are raw counts, not pixels.
                Assert.Equal(20, Screen(channelA)[49].Y);
                Assert.Equal(220, Screen(channelA)[50].Y);

                var strip = Find<CustomPanel>(form, "trigger");
                var level = Find<NumericUpDown>(form, "triggerLevel");
                int height = strip.ClientSize.Height;
                // The strip keeps 10-pixel margins, as in the trace formula below. A point a third
                // of the way up the inner span is expected to give a level near 2000.
                Mouse(strip, "Down", 5, (height - 10) - (height - 20) / 3);
                Assert.InRange(level.Value, 1950, 2050);
                Mouse(strip, "Move", 5, 0);
                // Dragging past the top clamps the level at 5000, and dragging past the bottom
                // clamps it at 0.
                Assert.Equal(5000, level.Value);
                Mouse(strip, "Move", 5, height);
                Assert.Equal(0, level.Value);
                Mouse(strip, "Up", 5, height);
                // After the button is released, moves no longer change the level.
                Mouse(strip, "Move", 5, 0);
                Assert.Equal(0, level.Value);
            }
        }

        [Fact]
        public void PersistenceFadesTheLastScreensBehindTheNewOne()
        {
            // A is 50 for readings 0 to 99, 125 for 100 to 199 and 200 for 200 to 299, because i /
            // 100 is integer division. Screens drawn at one per division therefore sit at
            // different heights, so older screens show apart from the new one.
            int[] steps = Enumerable.Range(0, 300).SelectMany(i => new[] { 50 + i / 100 * 75, 0 }).ToArray();
            using (Form1 form = Open(steps))
            {
                Find<NumericUpDown>(form, "periodSelection").Value = 1;
                Find<CheckBox>(form, "persistenceCB").Checked = true;
                Find<NumericUpDown>(form, "persistenceTime").Value = 2;
                // A persistence of 2 gives three pens: the current screen and two faded ones.
                Assert.Equal(3, Get<Channel>(form, "channelA").NumPens);
                Click(form, "startStopButton");
                // Two older screens, in yellow at two thirds and one third of full strength.
                var graph = Find<CustomPanel>(form, "graph");
                RunUntil(() =>
                {
                    Bitmap shown = Snapshot(graph);
                    return Count(shown, Exactly(Color.FromArgb(170, 170, 0))) > 100 && Count(shown, Exactly(Color.FromArgb(85, 85, 0))) > 100;
                });
            }
        }

        [Fact]
        public void DraggingTheHandleMovesItsTrace()
        {
            using (Form1 form = Open(0, 0))
            {
                var scrollbar = Find<CustomPanel>(form, "scrollbar");
                int height = scrollbar.ClientSize.Height;
                // The handle for trace A starts near the bottom margin. Dragging it to mid-height
                // moves A by half the span, about 3 V in counts. The move after release must not
                // shift it again.
                Mouse(scrollbar, "Down", 5, height - 10);
                Mouse(scrollbar, "Move", 5, height / 2);
                Mouse(scrollbar, "Up", 5, height / 2);
                Mouse(scrollbar, "Move", 5, 0);
                Assert.InRange(Get<int>(form, "vertPosA"), 2.9 * countsPerVolt, 3.1 * countsPerVolt);
                Assert.Equal(0, Get<int>(form, "vertPosB"));

                Click(form, "startStopButton");
                // With all readings at 0, trace A is expected in the rows within 4 pixels of
                // mid-height.
                RunUntil(() => Count(Snapshot(Find<CustomPanel>(form, "graph")), Shade(Color.Yellow), height / 2 - 4, height / 2 + 4) > 100);
            }
        }

        [Fact]
        public void LabelsShowEachChannelsMaxAndMinInVolts()
        {
            // The readings alternate between (40, 60) and (200, 100).
            using (Form1 form = Open(40, 60, 200, 100))
            {
                Find<NumericUpDown>(form, "periodSelection").Value = 10;
                Find<NumericUpDown>(form, "voltsPerDivA").Value = 2;
                Click(form, "startStopButton");
                RunUntil(() => Find<Label>(form, "maxA").Visible && Find<Label>(form, "maxB").Visible);
                // The labels convert raw counts to volts and ignore volts per division. For
                // example, 200 / 51.12 = 3.912 V and 40 / 51.12 = 0.782 V for A, and 100 and 60
                // give 1.956 V and 1.174 V for B.
                Assert.Equal("Max A: 3.912 V", Find<Label>(form, "maxA").Text);
                Assert.Equal("Min A: 0.782 V", Find<Label>(form, "minA").Text);
                Assert.Equal("Max B: 1.956 V", Find<Label>(form, "maxB").Text);
                Assert.Equal("Min B: 1.174 V", Find<Label>(form, "minB").Text);
            }
        }

        [Fact]
        public void WhileStoppedTheStripAndGraphPanAndTheCursorReadsOut()
        {
            using (Form1 form = Open(200, 100))
            {
                var strip = Find<CustomPanel>(form, "allData");
                var graph = Find<CustomPanel>(form, "graph");
                var channelA = Get<Channel>(form, "channelA");
                Find<NumericUpDown>(form, "periodSelection").Value = 10;
                Click(form, "startStopButton");
                RunUntil(() => Screen(channelA) != null);
                // Stopping after one full screen makes the strip and graph pan the stored buffer
                // instead of live data.
                Click(form, "startStopButton");

                // The start of the buffer still holds the zeros it was cleared to.
                Mouse(strip, "Down", 0, 5);
                Mouse(strip, "Up", 0, 5);
                // A click at the strip's left edge is expected to move the view to position 1001,
                // the earliest it allows.
                Assert.Equal(1001, Get<int>(form, "mostRecentlyDrawnBufferPosition"));
                RunUntil(() => channelA.MaxYAndMinY[0] == 0);

                Mouse(strip, "Down", 0, 5);
                Mouse(strip, "Move", strip.ClientSize.Width - 1, 5);
                // Dragging to the right edge brings the view to the newest slot, where the
                // readings are 200.
                Assert.Equal(Data(form).Size - 1, Get<int>(form, "mostRecentlyDrawnBufferPosition"));
                RunUntil(() => channelA.MaxYAndMinY[0] == 200);

                Mouse(graph, "Down", 100, 5);
                Mouse(graph, "Move", 200, 5);
                Mouse(graph, "Up", 200, 5);
                // Dragging the graph right by 100 pixels moves back 100 * 1000 / width positions.
                // On a 1000-pixel graph that is 100 positions.
                Assert.Equal(Data(form).Size - 1 - 100 * 1000 / graph.ClientSize.Width, Get<int>(form, "mostRecentlyDrawnBufferPosition"));

                // The readout box sits at the top left, a cross on trace A at the cursor.
                Call(typeof(Control), graph, "OnMouseEnter", EventArgs.Empty);
                Mouse(graph, "Move", 300, 5);
                // This is the pixel row of a 200-count reading: 6 V of counts span height - 20
                // pixels above a 10-pixel bottom margin. For a height of 410 that gives 400 - 200
                // * 390 / 306.7, which rounds to 146.
                int traceA = (int)Math.Round((graph.ClientSize.Height - 10) - 200.0 * (graph.ClientSize.Height - 20) / (countsPerVolt * 6));
                RunUntil(() =>
                {
                    Bitmap shown = Snapshot(graph);
                    Color box = shown.GetPixel(2, 2);
                    // The box counts as there when its corner pixel is clearly blue. The cross
                    // counts when a bright pixel lies on the diagonal within 3 pixels of the
                    // cursor on the trace.
                    return box.B > box.R + 50 && Enumerable.Range(-3, 7).Any(d => shown.GetPixel(300 + d, traceA + d).GetBrightness() > 0.8);
                });
            }
        }

        [Fact]
        public void SaveWritesTheWindowToTheChosenPng()
        {
            // A new GUID per run keeps the file from clashing with any earlier one.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
            using (Form1 form = Open(200, 100))
            {
                Click(form, "startStopButton");
                RunUntil(() => Newest(form).channelA == 200);
                Click(form, "startStopButton");
                // The file dialog's editable combo box takes the chosen path, then Save is
                // pressed. Answer is armed before the click, since the dialog is modal.
                Answer("Save", dialog => All<ComboBox>(dialog).First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path);
                Click(form, "saveButton");
                using (var saved = new Bitmap(path))
                {
                    Assert.Equal(ImageFormat.Png, saved.RawFormat);
                    // The PNG is expected to be the size of the whole window, not just the graph.
                    Assert.Equal(form.Size, saved.Size);
                }
            }
        }

        [Fact]
        public void ChosenColourIsUsedForTraceHandleAndSwatch()
        {
            using (Form1 form = Open(200, 100))
            {
                Click(form, "startStopButton");
                Color chosen = Color.Empty;
                // The first swatch of the colour dialog is clicked and its colour recorded, then
                // OK is pressed.
                Answer("OK", dialog =>
                {
                    Control swatch = All<Control>(dialog).First(c => c.GetType().Name == "SmallColorControl");
                    chosen = Get<Color>(swatch, "internalcolor");
                    Call(swatch.GetType(), swatch, "OnClick", EventArgs.Empty);
                });
                // Double-clicking the colour panel opens that dialog.
                Mouse(Find<Panel>(form, "colorA"), "DoubleClick", 5, 5);

                Assert.Equal(chosen.ToArgb(), Find<Panel>(form, "colorA").BackColor.ToArgb());
                Assert.Equal(chosen.ToArgb(), Get<Channel>(form, "channelA").PenColor.ToArgb());
                // More than 20 exact pixels of the chosen colour in the scrollbar show that the
                // handle is drawn in it.
                RunUntil(() => Count(Snapshot(Find<CustomPanel>(form, "scrollbar")), Exactly(chosen)) > 20);
            }
        }

        [Fact]
        public void PinsDriveLowAndHighAfterTheWarningAndCancelKeepsInput()
        {
            using (Form1 form = Open(100, 100))
            {
                Click(form, "startStopButton");
                var high = Find<CheckBox>(form, "outputStateHighA");
                Answer("OK");
                Find<ComboBox>(form, "IOA").SelectedIndex = 1;
                Assert.Equal(Sloscope.OutputState.Low, Device(form).channelAOutputState);
                // Driving pin A Low makes its readings 0, and High makes them 255.
                RunUntil(() => Newest(form).channelA == 0);
                high.Checked = true;
                Assert.Equal(Sloscope.OutputState.High, Device(form).channelAOutputState);
                RunUntil(() => Newest(form).channelA == 255);

                // Cancel on the warning for pin B is expected to put the combo back to input and
                // leave B Off.
                Answer("Cancel");
                Find<ComboBox>(form, "IOB").SelectedIndex = 1;
                Assert.Equal(0, Find<ComboBox>(form, "IOB").SelectedIndex);
                Assert.Equal(Sloscope.OutputState.Off, Device(form).channelBOutputState);

                Find<ComboBox>(form, "IOA").SelectedIndex = 0;
                Assert.Equal(Sloscope.OutputState.Off, Device(form).channelAOutputState);
                // Returning A to input turns it Off, and unchecks and disables the High box.
                Assert.False(high.Checked || high.Enabled);
            }
        }

        [Fact]
        public void ClosingTheWindowTurnsTheDeviceOff()
        {
            Form1 form = Open(100, 100);
            Click(form, "startStopButton");
            // The device is taken before closing so its state can still be read after the form is
            // gone.
            Sloscope device = Device(form);
            form.Close();
            Assert.Equal(Sloscope.State.Off, device.state);
        }

        [Fact]
        public void DeviceCallsReachTheDeviceAndGiveItsAnswers()
        {
            Signal(10, 20, 30, 40);
            // The serial number comes from this variable, and it stays set for the rest of the
            // process.
            Environment.SetEnvironmentVariable("SCOPE_SERIAL", "0J1234");
            Sloscope scope = Sloscope.connect();
            var readings = new Sloscope.Reading[4];
            Assert.Equal("0J1234", scope.serialNumber);
            Assert.Equal(210 << 6, scope.getReferenceVoltage());
            scope.period = 7;
            Assert.Equal(7, scope.period);
            // Reading before a state is set is expected to throw.
            Exception off = Assert.Throws<Exception>(() => scope.read(readings, Sloscope.ReadMode.Existing, 0, 4, 0));
            Assert.StartsWith("You must call setState()", off.Message);

            scope.state = Sloscope.State.TwoAnalog;
            Assert.Equal(Sloscope.State.TwoAnalog, scope.state);
            // FillBuffer waits up to 1000 for all four slots. The two file lines repeat to fill
            // them, as the next check shows.
            Assert.Equal(4u, scope.read(readings, Sloscope.ReadMode.FillBuffer, 0, 4, 1000));
            Assert.Equal(new byte[] { 10, 20, 30, 40, 10, 20, 30, 40 }, readings.SelectMany(r => new[] { r.channelA, r.channelB }));
            // The pause lets readings pile up, so Existing can return the three that were asked
            // for.
            Thread.Sleep(20);
            Assert.Equal(3u, scope.read(readings, Sloscope.ReadMode.Existing, 1, 3, 0));
            Thread.Sleep(20);
            scope.flushBuffers();
            // After flushBuffers, at most 100 readings are expected to have arrived in the 20 ms
            // since.
            Assert.InRange(scope.read(new Sloscope.Reading[1000], Sloscope.ReadMode.Existing, 0, 1000, 0), 0u, 100u);
            Assert.Equal(0u, scope.checkMissedReadings());
            Assert.Equal(0u, scope.checkMissedFrames());

            IntPtr list = Sloscope.listCreate();
            Assert.Equal("0J1234", Sloscope.listGetSerialNumber(list, 0));
            // Only one device is listed, so index 1 gives null.
            Assert.Null(Sloscope.listGetSerialNumber(list, 1));
            Sloscope.listDestroy(list);

            scope.Dispose();
            // After Dispose, the state getter is expected to throw the not-found error.
            Assert.StartsWith("No sloscope was found.", Assert.Throws<Exception>(() => scope.state).Message);
        }
    }
}
