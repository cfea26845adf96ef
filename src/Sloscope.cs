/*
 * Wraps a handle from the native sloscope library in a managed class: connect() obtains the handle
 * and the private constructor stores it, each instance member passes it to a matching native
 * function, and Dispose frees it. Most wrappers call checkErrors right after the native call,
 * turning the thread's last Win32 error into an exception with a readable message. read() unpacks
 * interleaved byte pairs from the device into Reading structs. The static list functions work on a
 * separate list handle that the caller creates and destroys.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Pololu
{
    /** Class that represents an instance of a Sloscope. **/
    public class Sloscope : IDisposable
    {
        /// <summary>
        /// Fields run channel A then channel B, the same order read() takes from each byte pair.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct Reading
        {
            public byte channelA;
            public byte channelB;
        }

        /// <summary>
        /// The state setter sends these values to the device as a single byte; read() needs a value
        /// other than Off.
        /// </summary>
        public enum State {
            Off = 0,
            TwoAnalog = 1,
            OneAnalogOneDigital = 2
        };

        public enum OutputState {
            Off = 0,
            Low = 1,
            /// <summary>
            /// High evaluates to 3, so it shares bit 0 with Low.
            /// </summary>
            High = (Low | 2),
            /// <summary>
            /// The per-channel output setters pass NoChange for the channel they are not setting.
            /// </summary>
            NoChange = 0xFF
        };

        /// <summary>
        /// Cast to a byte for the native read, so FillBuffer is sent as 0 and Existing as 1.
        /// </summary>
        public enum ReadMode {
            FillBuffer,
            Existing
        };

        /** Connects to a Sloscope attached to the computer. **/
        public static Sloscope connect()
        {
            // If the native call fails, checkErrors throws before a Sloscope object is built
            // around the returned handle.
            IntPtr h = sloscopeConnect();
            checkErrors();
            return new Sloscope(h);
        }
        
        public void Dispose()
        {
            // No finalizer calls this, so the native handle is released only by an explicit
            // Dispose; the field is zeroed afterwards.
            sloscopeFree(handle);
            handle = IntPtr.Zero;
        }

        /** Asks the Sloscope to return its reference voltage. **/
        public UInt16 getReferenceVoltage()
        {
            UInt16 ret = sloscopeGetReferenceVoltage(handle);
            checkErrors();
            return ret;
        }

        public String serialNumber
        {
            get { 
                // The native string is marshalled into a managed string as Unicode.
                String ret = sloscopeGetSerialNumber(handle);
                checkErrors();
                return ret;
            }
        }

        /** Causes all buffered readings to be dropped without being read.  Can
         **  be useful to call before calling read(). ***/
        public void flushBuffers()
        {
            sloscopeFlushBuffers(handle);
            checkErrors();
        }

        public State state {
            get {
                State state = (State)sloscopeGetState(handle);
                checkErrors();
                return state;
            }
            set {
                // The enum is narrowed to a byte; checkErrors throws if the native call leaves an
                // error code.
                sloscopeSetState(handle, (byte)value);
                checkErrors();
            }
        }

        public ushort period {
            get {
                ushort period = sloscopeGetPeriod(handle);
                checkErrors();
                return period;
            }
            set {
                sloscopeSetPeriod(handle, value);
                checkErrors();
            }
        }

        public OutputState channelAOutputState {
            // Each access queries the device, so reading both channel properties makes two native
            // calls.
            get { return getOutputState()[0]; }
            set { setOutputState(value, OutputState.NoChange); }
        }

        public OutputState channelBOutputState {
            get { return getOutputState()[1]; }
            set { setOutputState(OutputState.NoChange, value); }
        }

        /** Returns the Sloscope's count of missed readings; a non-zero value
         **  means that readings were missed. **/
        public uint checkMissedReadings()
        {
            // This and checkMissedFrames return the native count without calling checkErrors.
            return sloscopeCheckMissedReadings(handle);
        }

        /** Returns the Sloscope's count of missed frames; a non-zero value
          * means that frames were missed. **/
        public uint checkMissedFrames()
        {
            return sloscopeCheckMissedFrames(handle);
        }

        /** Reads multiple analog voltage readings from the Sloscope into the
         **  buffer, starting at offset, and returns the number of readings
         **  actually read.
         **  You must call 'state' with a valid State before calling this
         **  method.  The collection should be IList because we use the index.    
         **/
        public uint read(IList<Reading> buffer, ReadMode readMode, uint offset, uint length, uint timeoutMS)
        {
            // Two bytes per reading, so a request for 100 readings allocates 200 bytes.
            byte[] cbuf = new byte[length * 2];
            // The native result is treated as a byte count and halved into whole readings; a count
            // of 7 gives 3, and the trailing byte is not unpacked.
            uint n = sloscopeRead(handle, cbuf, length * 2, (byte)readMode, timeoutMS) / 2;
            // Errors are checked before unpacking, so when an exception is thrown the caller's
            // buffer is left unchanged.
            checkErrors();
        
            for(uint i = 0; i < n; i++)
            {
                Reading temp;
                temp.channelA = cbuf[2*i];
                temp.channelB = cbuf[2*i+1];
                // Readings are written from offset upward, so the caller's list needs room for n
                // entries past offset or the indexer throws.
                buffer[(Int32)(offset+i)] = temp;
            }

            // Returns readings rather than bytes; RawData uses this count to advance its ring
            // position.
            return n;
        }
        
        /** Sets the state of the outputs on the Sloscope. **/
        public void setOutputState(OutputState channelAOutputState, OutputState channelBOutputState) 
        {
            sloscopeSetOutputState(handle, (byte)channelAOutputState, (byte)channelBOutputState);
            checkErrors();
        }

        /** Returns the state of the outputs of the Sloscope.  The device
          * returns the channel A state in bits 0-7 and the channel B state
          * in bits 8-15. **/
        public OutputState[] getOutputState()
        {
            UInt16 ret = sloscopeGetOutputState(handle);
            checkErrors();
            OutputState[] ret2 = new OutputState[2];
            // The low byte is channel A and the high byte channel B; for example 0x0301 gives A =
            // Low (1) and B = High (3).
            ret2[0] = (OutputState)(ret & 0xFF);
            ret2[1] = (OutputState)((ret >> 8) & 0xFF);
            return ret2;
        }

        /// <summary>
        /// The list functions skip checkErrors and return the raw list handle, which the caller
        /// owns and frees only through listDestroy.
        /// </summary>
        public static IntPtr listCreate() 
        {
            return sloscopeListCreate();
        }

        public static String listGetSerialNumber(IntPtr listHandle, byte index) 
        {
            return sloscopeListGetSerialNumber(listHandle, index);
        }

        public static void listDestroy(IntPtr listHandle) 
        {
            sloscopeListDestroy(listHandle);
        }

        /// <summary>
        /// Private, so instances come only from connect, which checks for errors first.
        /// </summary>
        private Sloscope(IntPtr handle)
        {
            this.handle = handle;
        }

        private static void checkErrors()
        {
            // This depends on every import below setting SetLastError, and it must run before any
            // other platform call on the thread overwrites the saved value.
            int err = Marshal.GetLastWin32Error();

            switch (err)
            {
                // Zero means the last native call succeeded, so nothing is thrown.
                case 0:              // success
                    break;
                case 537002243: // no sloscope found
                case 537067779: // no sloscope found
                    throw new Exception("No sloscope was found.  Check the Device Manager and make sure that a sloscope is plugged in to the computer and the drivers are installed.");
                case 537198597: // access denied
                    throw new Exception("Access was denied when trying to open the sloscope.  Another program may be using the sloscope.  Try closing all Sloscope clients and all Pololu USB device configurators, and try unplugging and plugging the device in.");
                case 553713664: // state must be set
                    throw new Exception("You must call setState() with a value other than Sloscope.State.Off before calling read().");
                case 553713695:  // communication failed
                case 553714659:
                case 553779231:
                case 553780195:
                case 553844767:
                case 553845731:
                case 996: // "Overlapped I/O event is not in a signaled state"
                    // The message reads GetLastWin32Error again; no platform call happens in
                    // between, so it shows the same code as err.
                    throw new Exception("Communication with the sloscope failed.  Try reconnecting the programmer to USB.  Error code 0x" + Marshal.GetLastWin32Error().ToString("x") + ".");
                default: // unexpected
                    throw new Exception("Unexpected error (0x" + Marshal.GetLastWin32Error().ToString("x") + ").  Try cycling programmer power.");
            }
        }

        /// <summary>
        /// SetLastError = true makes the runtime save the native error code after each call, which
        /// checkErrors then reads.
        /// </summary>
        [DllImport("sloscope.dll", SetLastError=true)]
        private static extern IntPtr sloscopeConnect();

        [DllImport("sloscope.dll", SetLastError = true)]
        private static extern void sloscopeFree(IntPtr scope);

        [DllImport("sloscope.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern String sloscopeGetSerialNumber(IntPtr listHandle);

        [DllImport("sloscope.dll", SetLastError = true)]
        private static extern void sloscopeSetState(IntPtr scope, byte state);

        [DllImport("sloscope.dll", SetLastError = true)]
        private static extern byte sloscopeGetState(IntPtr scope);

        [DllImport("sloscope.dll", SetLastError = true)]
        private static extern UInt16 sloscopeGetReferenceVoltage(IntPtr scope);

        /// <summary>
        /// bufferLength is given in bytes, twice the number of readings requested.
        /// </summary>
        [DllImport("sloscope.dll", SetLastError = true)]
        private static extern uint sloscopeRead(IntPtr scope, byte[] buffer, uint bufferLength, byte readMode, uint timeoutMS);

        [DllImport("sloscope.dll", SetLastError = true)]
        private static extern void sloscopeFlushBuffers(IntPtr scope);

        [DllImport("sloscope.dll", SetLastError = true)]
        private static extern uint sloscopeCheckMissedReadings(IntPtr scope);

        [DllImport("sloscope.dll", SetLastError = true)]
        private static extern uint sloscopeCheckMissedFrames(IntPtr scope);

        [DllImport("sloscope.dll", SetLastError = true)]
        private static extern void sloscopeSetPeriod(IntPtr scope, ushort period);

        [DllImport("sloscope.dll", SetLastError = true)]
        private static extern UInt16 sloscopeGetPeriod(IntPtr scope);

        [DllImport("sloscope.dll", SetLastError = true)]
        private static extern void sloscopeSetOutputState(IntPtr scope, byte channelAOutputState, byte channelBOutputState);

        [DllImport("sloscope.dll", SetLastError = true)]
        private static extern UInt16 sloscopeGetOutputState(IntPtr scope);

        [DllImport("sloscope.dll", SetLastError = true)]
        private static extern IntPtr sloscopeListCreate();

        [DllImport("sloscope.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern String sloscopeListGetSerialNumber(IntPtr listHandle, byte index);

        [DllImport("sloscope.dll", EntryPoint = "listConnect", SetLastError = true)]
        private static extern IntPtr listConnect(IntPtr listHandle, byte index);

        [DllImport("sloscope.dll", SetLastError = true)]
        private static extern void sloscopeListDestroy(IntPtr listHandle);

        /// <summary>
        /// Set by the private constructor and cleared to IntPtr.Zero by Dispose.
        /// </summary>
        private IntPtr handle;
    }
}
