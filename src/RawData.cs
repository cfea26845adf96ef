using System;
using System.Drawing;

namespace Pololu
{
    /// <summary>
    /// Stores the raw data from the device
    /// </summary>
    public class RawData
    {   
        /// <summary>
        /// Holds all of the raw data that the program uses
        /// </summary>
        private Sloscope.Reading[] buffer;
        private Sloscope sloscope;
        /// <summary>
        /// position to write the next reading to.
        /// </summary>
        private int bufferPosition;

        public RawData(Sloscope scope, int memorySize)
        {
            this.sloscope = scope;
            buffer = new Sloscope.Reading[memorySize];
            Reset();
        }

        /// <summary>
        /// Returns the size of the buffer for saving 
        /// raw readings.
        /// </summary>
        public Int32 Size
        {
            get { return buffer.Length; }
        }
        
        /// <summary>
        /// Fills all of the RawData with zeros
        /// </summary>
        public void Reset()
        {
            for (int i = 0; i < Size; i++)
            {
                buffer[i].channelA = 0;
                buffer[i].channelB = 0;
            }
            bufferPosition = 0;
        }

        /// <summary>
        /// Gets the existing data from the device.
        /// </summary>
        /// <returns>the number of readings read</returns>
        public Int32 ReadExisting()
        {
            // Reads only up to the end of the ring, so a single read never runs past the last
            // slot.
            Int32 retTotal = (Int32)sloscope.read(buffer, Pololu.Sloscope.ReadMode.Existing, (UInt32)bufferPosition, (UInt32)(Size - bufferPosition), 1);
            // When the read ends exactly on the last slot, the position wraps to 0.
            bufferPosition = (bufferPosition + retTotal) % Size;

            // The ring filled completely, so more readings may be waiting. Reading keeps going
            // from slot 0 until a pass stops short of a full ring. If every pass fills it, the
            // loop never ends. A pass that reads nothing, even the first one at slot 0, ends it.
            Int32 lastRead = retTotal;
            while (bufferPosition == 0 && lastRead > 0)
            {
                lastRead = (Int32)sloscope.read(buffer, Sloscope.ReadMode.Existing, 0, (UInt32)buffer.Length, 1);
                retTotal += lastRead;
                bufferPosition = lastRead % Size;
            }  
            return retTotal;
        }

        /// <summary>
        /// Handles drawing off the left and off the right end of the array.
        /// This calculates the index inside the array.
        /// </summary>
        /// <param name="idx">index from the end of the
        ///                   circular array.  negative numbers
        ///                   give an index from the beginning
        ///                   of the array.</param>
        private Int32 getBufferIdx(Int32 idx) 
        {
            // C# % keeps the sign of the dividend, so a negative idx needs the correction below.
            // For example, Size 10, position 2, idx -5 gives -3, which becomes 7.
            int ret = (bufferPosition + idx)%Size;
            if (ret < 0) ret += Size;
            return ret;
        } 

        /// <summary>
        /// Gets data relative to the position returned by "readExisting".
        /// idx is negative numbers to get indices from the end rather than the front
        /// </summary>
        /// <param name="startIdx">index of the first reading</param>
        /// <param name="interval">distance between readings</param>
        /// <param name="pointsA">receives the channel A points</param>
        /// <param name="pointsB">receives the channel B points</param>
        public void GetData(Int32 startIdx, Single interval, Point[] pointsA, Point[] pointsB)
        {
            if (pointsA == null || pointsB == null)
            {
                throw new NullReferenceException("RawData.GetData(): Points arrays must not be null.");
            }

            // Only the last sample's offset is checked. startIdx itself is not checked, and
            // getBufferIdx wraps every index anyway.
            Int32 idxTest = (Int32)Math.Round(startIdx + (pointsA.Length-1)*interval);
            if (idxTest >= Size || idxTest < 0)
            {
                throw new InvalidOperationException("RawData.GetData(): Requested data is outside the allowed range.");
            }

            for (int i = 0; i < pointsA.Length; i++)
            {
                Sloscope.Reading curReading = buffer[getBufferIdx(startIdx + (Int32)Math.Round(interval * i))];
                int iPos;
                if (interval > 0.0)
                {
                    iPos = i;
                }
                else
                {
                    // With a negative interval, samples are taken going backwards, so the x order
                    // is flipped to keep points running left to right.
                    iPos = pointsA.Length - 1 - i;
                }

                pointsA[i] = new Point(iPos, curReading.channelA);
                pointsB[i] = new Point(iPos, curReading.channelB);
            }
        }

        /// <summary>
        /// Keeping these separate in case I need to do more processing
        /// </summary>
        public Sloscope.Reading GetData(Int32 idx)
        {
            return buffer[getBufferIdx(idx)];
        }

        /// <summary>
        /// Finds the index of the stuff we're triggering on.  It's
        /// not exactly efficient becuase it looks at every index from:
        /// endIdx-numPoints+1 to endIdx.
        /// </summary>
        /// <param name="endIdx">End of index to start looking</param>
        /// <param name="numPoints">How many points to look back</param>
        /// <param name="triggerLevel">Level the signal must cross</param>
        /// <param name="risingEdge">Rising or falling trigger</param>
        /// <param name="channelA">True if channel A 
        /// is trigger source, false if channel B is source</param>
        /// <returns>an index, or -1 if nothing is found</returns>
        public Int32 GetTriggerIdx(Int32 endIdx, Int32 numPoints, Int32 triggerLevel, Boolean risingEdge, Boolean channelA)
        {
            // endIdx - numPoints must be at least 0, so the earliest pair, curIdx - 1, never goes
            // below index 0 relative to the position.
            if (endIdx >= Size || numPoints < 0 || (endIdx-numPoints) < 0)
            {
                throw new InvalidOperationException("RawData.GetTriggerIdx(): Requested data is outside the allowed range.");
            }

            // The scan runs from the oldest point to the newest, so the first crossing found is
            // the earliest one in the window.
            for (int i = (numPoints-1); i >= 0; i--)
            {
                Int32 cur;
                Int32 last;
                int curIdx = endIdx - i;
                if (channelA)
                {
                    cur = GetData(curIdx).channelA;
                    last = GetData(curIdx - 1).channelA;
                }
                else
                { //channel B
                    cur = GetData(curIdx).channelB;
                    last = GetData(curIdx - 1).channelB;
                }
                
                // Equality on the current side counts as a crossing, so a signal that reaches the
                // level exactly still triggers once.
                if ((risingEdge && cur >= triggerLevel && last < triggerLevel)
                    || (!risingEdge && cur <= triggerLevel && last > triggerLevel))
                {
                    return curIdx;
                }                
            }

            return -1;
        }
    }
}
