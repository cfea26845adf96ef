/*
 * Checks the rules under the jobs one class at a time, mostly without the form. RawData's ring
 * indexing and trigger search run on a ten-slot ring filled straight into its private buffer.
 * Channel's pen count, scaling and scrolling are driven with hand-made points. Sloscope's error
 * text, output pins and reads are exercised after Signal points the device layer at a file.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using static Pololu.Harness;

namespace Pololu
{
    /// <summary>The rules and branches that the jobs rest on.</summary>
    public class RuleTests
    {
        /// <summary>A ring of ten readings whose newest is at the end; A is a square wave and B its inverse.</summary>
        static RawData Ring()
        {
            // No device is given because only the indexing and trigger methods run on this ring.
            var data = new RawData(null, 10);
            var buffer = Get<Sloscope.Reading[]>(data, "buffer");
            byte[] a = { 0, 0, 200, 200, 200, 0, 0, 200, 0, 0 };
            for (int i = 0; i < a.Length; i++)
            {
                buffer[i].channelA = a[i];
                // B is 200 minus A, so each rising edge of A is a falling edge of B.
                buffer[i].channelB = (byte)(200 - a[i]);
            }
            return data;
        }

        [Fact]
        public void ReadExistingWrapsTheRingAndKeepsTheNewestReadings()
        {
            Signal(Enumerable.Range(0, 10).SelectMany(i => new[] { i * 10, 0 }).ToArray());
            Sloscope scope = Sloscope.connect();
            scope.state = Sloscope.State.TwoAnalog;
            // The ring has 7 slots, fewer than the 10 file lines, so reading more than 7 wraps it.
            // Slot i then holds reading total - 7 + i. For example, with a total of 12, slot 0
            // holds reading 5, which is 50.
            var data = new RawData(scope, 7);
            Thread.Sleep(10);
            int total = data.ReadExisting();
            Assert.True(total > 7);
            for (int i = 0; i < 7; i++)
                Assert.Equal((total - 7 + i) % 10 * 10, data.GetData(i).channelA);
            // Back at slot 0 with nothing new in the device, the read returns at once.
            var reads = Task.Run(() => Enumerable.Range(0, 100).Select(i => { data.Reset(); scope.flushBuffers(); return data.ReadExisting(); }).ToArray());
            // The loop runs on a task so that a read that never returns fails the wait after 2
            // seconds instead of hanging the test.
            Assert.True(reads.Wait(2000));
            Assert.Contains(0, reads.Result);
            scope.state = Sloscope.State.Off;
        }

        [Fact]
        public void GetDataChecksTheLastIndexAndFlipsANegativeStride()
        {
            RawData data = Ring();
            var pointsA = new Point[10];
            var pointsB = new Point[10];
            // The last index read must lie in the ring. Start 1 with stride 1 ends at 10, and
            // start 8 with stride -1 ends at -1, so both throw.
            Assert.Throws<InvalidOperationException>(() => data.GetData(1, 1, pointsA, pointsB));
            Assert.Throws<InvalidOperationException>(() => data.GetData(8, -1, pointsA, pointsB));
            Assert.Throws<NullReferenceException>(() => data.GetData(0, 1, pointsA, null));

            // With start 9 and stride -1, X runs from 9 downward as the entry index rises, and Y
            // is that slot's reading.
            data.GetData(9, -1, pointsA, pointsB);
            Assert.Equal(new Point(9, 0), pointsA[0]);
            Assert.Equal(new Point(7, 200), pointsA[2]);
            Assert.Equal(new Point(2, 0), pointsB[7]);
        }

        [Fact]
        public void GetTriggerIdxFindsTheEarliestCrossingInTheWindow()
        {
            RawData data = Ring();
            // The window runs back from slot 9. The earliest rising crossing of 100 on A is at 2
            // and the earliest falling one at 5. A window of 3 sees only slots 6 to 9, so it finds
            // 7. The last argument false uses B, whose rising edge is at 5. A level of 250 is
            // never crossed, which gives -1.
            Assert.Equal(2, data.GetTriggerIdx(9, 9, 100, true, true));
            Assert.Equal(5, data.GetTriggerIdx(9, 9, 100, false, true));
            Assert.Equal(7, data.GetTriggerIdx(9, 3, 100, true, true));
            Assert.Equal(5, data.GetTriggerIdx(9, 9, 100, true, false));
            Assert.Equal(-1, data.GetTriggerIdx(9, 9, 250, true, true));

            // The end must be in the ring, the span not negative, and the span no longer than the
            // end. For example, 5 - 6 would start at -1.
            Assert.Throws<InvalidOperationException>(() => data.GetTriggerIdx(10, 1, 100, true, true));
            Assert.Throws<InvalidOperationException>(() => data.GetTriggerIdx(9, -1, 100, true, true));
            Assert.Throws<InvalidOperationException>(() => data.GetTriggerIdx(5, 6, 100, true, true));
        }

        [Fact]
        public void ChannelKeepsAtLeastTwoPensAndItsColour()
        {
            var channel = new Channel(Color.Red, 100);
            // Fewer than two pens are raised to two. The previous-path array holds one fewer than
            // the pen count.
            channel.NumPens = 0;
            Assert.Equal(2, channel.NumPens);
            Assert.Equal(Color.Red.ToArgb(), channel.PenColor.ToArgb());
            Assert.Single(Get<Point[][]>(channel, "prevPath"));
        }

        [Fact]
        public void MaxYAndMinYAreOfTheLastScaledScreen()
        {
            var channel = new Channel(Color.Red, 100);
            Assert.Equal(new[] { -1, -1 }, channel.MaxYAndMinY);
            channel.VoltsPerDivision = 2;
            // Y values 20, 40 and 10 at 2 volts per division give a max of 20 and a min of 5. Null
            // leaves them as they were, and Reset brings back -1, -1.
            channel.UpdateFullScreenData(new[] { new Point(0, 20), new Point(1, 40), new Point(2, 10) }, false);
            Assert.Equal(new[] { 20, 5 }, channel.MaxYAndMinY);
            channel.UpdateFullScreenData(null, false);
            Assert.Equal(new[] { 20, 5 }, channel.MaxYAndMinY);
            channel.Reset();
            Assert.Equal(new[] { -1, -1 }, channel.MaxYAndMinY);
        }

        [Fact]
        public void ScrollingSwitchesBitmapsOnceTwoScreensAreFull()
        {
            var channel = new Channel(Color.Red, 100);
            channel.PointsToDraw = 100;
            // With 100 points per screen, 150 and then 50 more fill two screens on the same
            // bitmap. The next 10 points drop a screen, giving 200 + 10 - 100 = 110, switch to
            // bitmap 1, and renumber the first new point to X 100.
            Assert.Equal(150, channel.UpdateScrollingData(new Point[150]));
            Assert.Equal(200, channel.UpdateScrollingData(new Point[50]));
            Assert.Equal(0, Get<int>(channel, "bmpIdx"));
            var next = new Point[10];
            Assert.Equal(110, channel.UpdateScrollingData(next));
            Assert.Equal(1, Get<int>(channel, "bmpIdx"));
            Assert.Equal(100, next[0].X);
        }

        [Theory]
        [InlineData(537198597, "Access was denied")]
        [InlineData(553845731, "Communication with the sloscope failed.  Try reconnecting the programmer to USB.  Error code 0x210303e3.")]
        [InlineData(12345, "Unexpected error (0x3039).")]
        public void CheckErrorsGivesTheMessageOfEachGroupOfCodes(int code, string message)
        {
            // SetLastWin32Error is not public, so it is called through reflection. checkErrors
            // throws the message of each code's group, and codes outside every group show in hex:
            // 12345 is 0x3039. A last error of 0 throws nothing.
            Call(typeof(Marshal), null, "SetLastWin32Error", code);
            Assert.StartsWith(message, Assert.Throws<Exception>(() => Call(typeof(Sloscope), null, "checkErrors")).Message);
            Call(typeof(Marshal), null, "SetLastWin32Error", 0);
            Call(typeof(Sloscope), null, "checkErrors");
        }

        [Fact]
        public void OutputStatesSplitIntoAAndBAndNoChangeLeavesAPin()
        {
            Signal(0, 0);
            Sloscope scope = Sloscope.connect();
            // getOutputState returns A then B. Setting B alone leaves A Low.
            scope.setOutputState(Sloscope.OutputState.Low, Sloscope.OutputState.High);
            Assert.Equal(new[] { Sloscope.OutputState.Low, Sloscope.OutputState.High }, scope.getOutputState());
            scope.channelBOutputState = Sloscope.OutputState.Off;
            Assert.Equal(Sloscope.OutputState.Low, scope.channelAOutputState);
            Assert.Equal(Sloscope.OutputState.Off, scope.channelBOutputState);
        }

        [Fact]
        public void ExceptionStringJoinsInnerMessagesAndWin32Codes()
        {
            var exception = new Exception("Outer.", new Win32Exception(5, "Inner."));
            // Messages are joined with two spaces, and a Win32 code is added in hex, so code 5
            // becomes 0x5.
            Assert.Equal("Outer.  Inner.  Error code 0x5.", Form1.convertExceptionToString(exception));
        }
    }
}
