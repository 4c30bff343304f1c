/*
 * Wraps one native peripheral handle. Verbs forward to native calls through Perform, which throws
 * on a failing result, while the getter-backed properties return whatever value the native side
 * currently holds, without calling the matching Read verb first. Name, FirmwareVersion,
 * SerialNumber and Status instead query by numeric property id through a two-step length-then-data
 * fetch. Native stream and property callbacks reach static trampolines, which use the GCHandle
 * passed as userInfo to find the wrapper and raise StreamReceived or PropertyChanged. The
 * constructor connects both callbacks, and the finalizer disconnects them before releasing the
 * handle and freeing the GCHandle.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace SolvoMex.Cortex
{
    using System.Text;
    using SolvoMex.Base;

    class BoardPeripheral : IBoardPeripheral, INotifyPropertyChanged
    {
        #region _Structure

        /// <summary>
        /// Byte-per-flag mirror of EmulationModes, passed to and from native code by value with no
        /// padding: six bytes in field order, where zero means false.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct _EmulationModes
        {
            private byte Mouse;
            private byte Joystick;
            private byte Fingers;
            private byte InputAxis;
            private byte Acceleration;
            private byte Barometer;

            /// <summary>
            /// Any nonzero byte reads as true, so a stored 2 becomes true just as 1 does.
            /// </summary>
            public EmulationModes Value
            {
                get
                {
                    return new EmulationModes()
                    {
                        Mouse = Mouse != 0,
                        Joystick = Joystick != 0,
                        Fingers = Fingers != 0,
                        InputAxis = InputAxis != 0,
                        Acceleration = Acceleration != 0,
                        Barometer = Barometer != 0,
                    };
                }
            }

            /// <summary>
            /// Writes each flag as exactly 1 or 0, so values sent to native code are normalised.
            /// </summary>
            public _EmulationModes(EmulationModes value)
            {
                this.Mouse = BoolToByte(value.Mouse);
                this.Joystick = BoolToByte(value.Joystick);
                this.Fingers = BoolToByte(value.Fingers);
                this.InputAxis = BoolToByte(value.InputAxis);
                this.Acceleration = BoolToByte(value.Acceleration);
                this.Barometer = BoolToByte(value.Barometer);
            }

            private static byte BoolToByte(bool value)
            {
                return value ? (byte)1 : (byte)0;
            }
        }

        #endregion

        #region Callback

        /// <summary>
        /// Native callback signatures; userInfo carries the GCHandle pointer given at connect time,
        /// and the stream callback's length is a byte count.
        /// </summary>
        private delegate void BoardStreamSignal(int streamType, int length, IntPtr stream, IntPtr userInfo);
        private delegate void BoardPropertySignal(int propertyType, IntPtr userInfo);

        #endregion

        #region Fields

        /// <summary>
        /// Native peripheral handle owned by this wrapper and released only in the finalizer.
        /// </summary>
        private readonly IntPtr handle;
        /// <summary>
        /// Identifiers returned by the connect calls; the finalizer needs them to disconnect the
        /// same callbacks.
        /// </summary>
        private readonly int streamId;
        private readonly int propertyId;
        /// <summary>
        /// GCHandle turned into a pointer, passed to native code as userInfo and turned back into
        /// the wrapper by the static trampolines.
        /// </summary>
        private readonly IntPtr thisHandle;
        /// <summary>
        /// The delegates are kept in fields because native code holds only a function pointer; if
        /// the delegate objects were collected while the wrapper lived, native calls through that
        /// pointer would have no valid target.
        /// </summary>
        private readonly BoardStreamSignal callback;
        private readonly BoardPropertySignal pcallback;

        /// <summary>
        /// Called twice by GetProperty: with a null buffer it reports the needed byte count through
        /// length, then with a buffer of that size it fills the data.
        /// </summary>
        [DllImport(Library.Name)]
        private static extern Result SolvoMexBoardPeripheralGetProperty(IntPtr handle, short property, IntPtr value, ref int length);

        [DllImport(Library.Name)] private static extern Result SolvoMexBoardPeripheralStart(IntPtr handle);
        [DllImport(Library.Name)] private static extern Result SolvoMexBoardPeripheralStop(IntPtr handle);

        /// <summary>
        /// Returns an identifier rather than a Result, so connection is not checked through
        /// Perform.
        /// </summary>
        [DllImport(Library.Name)] private static extern int SolvoMexBoardPeripheralConnectStreamCallback(IntPtr handle, BoardStreamSignal callback, IntPtr userInfo);
        [DllImport(Library.Name)] private static extern void SolvoMexBoardPeripheralDisconnectStreamCallback(IntPtr handle, int identifier);
        [DllImport(Library.Name)] private static extern int SolvoMexBoardPeripheralConnectPropertyCallback(IntPtr handle, BoardPropertySignal callback, IntPtr userInfo);
        [DllImport(Library.Name)] private static extern void SolvoMexBoardPeripheralDisconnectPropertyCallback(IntPtr handle, int identifier);

        [DllImport(Library.Name)] private static extern Result SolvoMexBoardPeripheralReadSensorDescriptor(IntPtr handle, int index);
        [DllImport(Library.Name)] private static extern Result SolvoMexBoardPeripheralWriteSensorDescriptor(IntPtr handle, SensorDescriptor descriptor, int index);
        [DllImport(Library.Name)] private static extern SensorDescriptor SolvoMexBoardPeripheralGetSensorDescriptor(IntPtr handle, int index);
        [DllImport(Library.Name)] private static extern Result SolvoMexBoardPeripheralReadMagnetometerState(IntPtr handle);
        [DllImport(Library.Name)] private static extern Result SolvoMexBoardPeripheralWriteMagnetometerState(IntPtr handle, byte value);
        [DllImport(Library.Name)] private static extern byte SolvoMexBoardPeripheralGetMagnetometerState(IntPtr handle);

        [DllImport(Library.Name)] private static extern Result SolvoMexBoardPeripheralReadStreamTimeslots(IntPtr handle);
        [DllImport(Library.Name)] private static extern Result SolvoMexBoardPeripheralWriteStreamTimeslots(IntPtr handle, StreamTimeslots value);
        [DllImport(Library.Name)] private static extern StreamTimeslots SolvoMexBoardPeripheralGetStreamTimeslots(IntPtr handle);

        [DllImport(Library.Name)] private static extern Result SolvoMexBoardPeripheralReadEmulationState(IntPtr handle);
        [DllImport(Library.Name)] private static extern Result SolvoMexBoardPeripheralWriteEmulationState(IntPtr handle, byte value);
        [DllImport(Library.Name)] private static extern byte SolvoMexBoardPeripheralGetEmulationState(IntPtr handle);

        [DllImport(Library.Name)] private static extern Result SolvoMexBoardPeripheralReadEmulationModes(IntPtr handle);
        [DllImport(Library.Name)] private static extern Result SolvoMexBoardPeripheralWriteEmulationModes(IntPtr handle, _EmulationModes value);
        [DllImport(Library.Name)] private static extern _EmulationModes SolvoMexBoardPeripheralGetEmulationModes(IntPtr handle);

        [DllImport(Library.Name)] private static extern Result SolvoMexBoardPeripheralReadSerialNumber(IntPtr handle);
        [DllImport(Library.Name)] private static extern Result SolvoMexBoardPeripheralWriteSerialNumber(IntPtr handle, IntPtr value);
        [DllImport(Library.Name)] private static extern IntPtr SolvoMexBoardPeripheralGetSerialNumber(IntPtr handle);

        [DllImport(Library.Name)] private static extern Result SolvoMexBoardPeripheralReadFirmwareVersion(IntPtr handle);
        [DllImport(Library.Name)] private static extern IntPtr SolvoMexBoardPeripheralGetFirmwareVersion(IntPtr handle);

        [DllImport(Library.Name)] private static extern Result SolvoMexBoardPeripheralReboot(IntPtr handle);
        [DllImport(Library.Name)] private static extern Result SolvoMexBoardPeripheralTare(IntPtr handle);
        [DllImport(Library.Name)] private static extern Result SolvoMexBoardPeripheralResetFilter(IntPtr handle);
        [DllImport(Library.Name)] private static extern Result SolvoMexBoardPeripheralCalibrateGyro(IntPtr handle);
        [DllImport(Library.Name)] private static extern Result SolvoMexBoardPeripheralCalibrateBaro(IntPtr handle);
        [DllImport(Library.Name)] private static extern Result SolvoMexBoardPeripheralCommit(IntPtr handle);
        [DllImport(Library.Name)] private static extern Result SolvoMexBoardPeripheralBootToDFU(IntPtr handle);
        [DllImport(Library.Name)] private static extern Result SolvoMexBoardPeripheralReset(IntPtr handle);

        #endregion

        #region Constructors

        /// <summary>
        /// Takes ownership of the pointer, which BoardCentral.Peripherals obtains from the native
        /// side; the finalizer releases it.
        /// </summary>
        public BoardPeripheral(IntPtr pointer)
        {
            this.handle = pointer;
            // The GCHandle is allocated before either callback is connected, because the callbacks
            // need it as userInfo. It is weak, so a dropped wrapper is still finalized; it tracks
            // the wrapper until the finalizer has disconnected both callbacks.
            this.thisHandle = GCHandle.ToIntPtr(GCHandle.Alloc(this, GCHandleType.WeakTrackResurrection));
            // The stream delegate is stored before it is connected, so it stays reachable for as
            // long as the wrapper does.
            this.callback = new BoardStreamSignal(AnyRawStreamReceived);
            this.streamId = SolvoMexBoardPeripheralConnectStreamCallback(pointer, callback, this.thisHandle);
            this.pcallback = new BoardPropertySignal(AnyRawPropertyChanged);
            this.propertyId = SolvoMexBoardPeripheralConnectPropertyCallback(pointer, pcallback, this.thisHandle);
        }

        #endregion

        #region Destructors

        /// <summary>
        /// Disconnects both callbacks before releasing the handle and freeing the GCHandle, so no
        /// native callback is left connected with a userInfo that no longer resolves; the GCHandle
        /// is freed last for that reason.
        /// </summary>
        ~BoardPeripheral()
        {
            SolvoMexBoardPeripheralDisconnectStreamCallback(this.handle, this.streamId);
            SolvoMexBoardPeripheralDisconnectPropertyCallback(this.handle, this.propertyId);
            Library.Release(this.handle);
            GCHandle.FromIntPtr(this.thisHandle).Free();
        }

        #endregion

        #region Errors handling

        /// <summary>
        /// The int overload throws InvalidOperationException on any nonzero value, and the Result
        /// overload throws DomainException with the native description; both go through Library.
        /// </summary>
        private void Perform(Func<int> operation)
        {
            Library.Perform(operation);
        }

        private void Perform(Func<Result> operation)
        {
            Library.Perform(operation);
        }

        #endregion

        // Verbs

        public void Start()
        {
            Perform(() => SolvoMexBoardPeripheralStart(this.handle));
        }

        public void Stop()
        {
            Perform(() => SolvoMexBoardPeripheralStop(this.handle));
        }

        /// <summary>
        /// Returns the native side's current descriptor directly; unlike the verbs, this call
        /// carries no status and never throws through Perform.
        /// </summary>
        public SensorDescriptor SensorDescriptor(int index)
        {
            return SolvoMexBoardPeripheralGetSensorDescriptor(this.handle, index);
        }

        /// <summary>
        /// Only a status comes back; the descriptor itself is then read with
        /// SensorDescriptor(index).
        /// </summary>
        public void SensorDescriptorRead(int index)
        {
            Perform(() => SolvoMexBoardPeripheralReadSensorDescriptor(this.handle, index));
        }

        public void SensorDescriptorWrite(SensorDescriptor value, int index)
        {
            Perform(() => SolvoMexBoardPeripheralWriteSensorDescriptor(this.handle, value, index));
        }

        public void MagnetometerStateRead()
        {
            Perform(() => SolvoMexBoardPeripheralReadMagnetometerState(this.handle));
        }

        /// <summary>
        /// Booleans cross to native code as a single byte, 1 for true and 0 for false.
        /// </summary>
        public void MagnetometerStateWrite(bool value)
        {
            Perform(() => SolvoMexBoardPeripheralWriteMagnetometerState(this.handle, value ? (byte)1 : (byte)0));
        }

        public void EmulationStateRead()
        {
            Perform(() => SolvoMexBoardPeripheralReadEmulationState(this.handle));
        }

        public void EmulationStateWrite(bool value)
        {
            Perform(() => SolvoMexBoardPeripheralWriteEmulationState(this.handle, value ? (byte)1 : (byte)0));
        }

        public void EmulationModesRead()
        {
            Perform(() => SolvoMexBoardPeripheralReadEmulationModes(this.handle));
        }

        public void EmulationModesWrite(EmulationModes value)
        {
            // Converts the public flags into the packed byte layout before the native call.
            Perform(() => SolvoMexBoardPeripheralWriteEmulationModes(this.handle, new _EmulationModes(value)));
        }

        public void StreamTimeslotsRead()
        {
            Perform(() => SolvoMexBoardPeripheralReadStreamTimeslots(this.handle));
        }

        public void StreamTimeslotsWrite(StreamTimeslots value)
        {
            Perform(() => SolvoMexBoardPeripheralWriteStreamTimeslots(this.handle, value));
        }

        public void FirmwareVersionRead()
        {
            Perform(() => SolvoMexBoardPeripheralReadFirmwareVersion(this.handle));
        }

        public void SerialNumberRead()
        {
            Perform(() => SolvoMexBoardPeripheralReadSerialNumber(this.handle));
        }

        public void SerialNumberWrite(string value)
        {
            // UTF8FromString hands over unmanaged memory holding zero-terminated UTF-8; native
            // code receives only the pointer.
            Perform(() => SolvoMexBoardPeripheralWriteSerialNumber(this.handle, Library.UTF8FromString(value)));
        }

        public void RebootBoard()
        {
            Perform(() => SolvoMexBoardPeripheralReboot(this.handle));
        }

        public void Tare()
        {
            Perform(() => SolvoMexBoardPeripheralTare(this.handle));
        }

        public void ResetFilter()
        {
            Perform(() => SolvoMexBoardPeripheralResetFilter(this.handle));
        }

        public void CalibrateGyro()
        {
            Perform(() => SolvoMexBoardPeripheralCalibrateGyro(this.handle));
        }

        public void CalibrateBaro()
        {
            Perform(() => SolvoMexBoardPeripheralCalibrateBaro(this.handle));
        }

        public void CommitBoard()
        {
            Perform(() => SolvoMexBoardPeripheralCommit(this.handle));
        }

        public void BootBoardToDFU()
        {
            Perform(() => SolvoMexBoardPeripheralBootToDFU(this.handle));
        }

        public void ResetBoard()
        {
            Perform(() => SolvoMexBoardPeripheralReset(this.handle));
        }

        // Properties

        public string Name
        {
            get
            {
                // Property id 1. The whole returned length is decoded, so any zero byte included
                // in the native data becomes part of the string.
                var bytes = GetProperty(1);
                return Encoding.UTF8.GetString(bytes);
            }
        }

        public BoardStatus Status
        {
            get
            {
                // Property id 2, read as a 32-bit integer from the first four bytes in host byte
                // order; fewer than four bytes makes BitConverter throw. A value of 1 gives
                // Disconnected, 2 gives Connected, and anything else, such as 0 or 3, gives
                // ConnectionFailed.
                var status = BitConverter.ToInt32(GetProperty(2), 0);
                if (status == 1)
                    return BoardStatus.Disconnected;
                else if (status == 2)
                    return BoardStatus.Connected;
                else
                    return BoardStatus.ConnectionFailed;
            }
        }
        public bool MagnetometerState
        {
            get
            {
                // Any nonzero byte from the native getter counts as enabled.
                return SolvoMexBoardPeripheralGetMagnetometerState(this.handle) != 0;
            }
        }

        public bool EmulationState
        {
            get
            {
                return SolvoMexBoardPeripheralGetEmulationState(this.handle) != 0;
            }
        }

        public EmulationModes EmulationModes
        {
            get
            {
                // The native packed struct is widened to booleans through its Value getter.
                return SolvoMexBoardPeripheralGetEmulationModes(this.handle).Value;
            }
        }

        public StreamTimeslots StreamTimeslots
        {
            get
            {
                return SolvoMexBoardPeripheralGetStreamTimeslots(this.handle);
            }
        }

        public string FirmwareVersion
        {
            get
            {
                // Property id 4, decoded the same way as Name.
                var bytes = GetProperty(4);
                return Encoding.UTF8.GetString(bytes);
            }
        }

        public string SerialNumber
        {
            get
            {
                // Property id 3, decoded the same way as Name.
                var bytes = GetProperty(3);
                return Encoding.UTF8.GetString(bytes);
            }
        }


        // Events

        public event BoardStreamEventHandler StreamReceived;
        /// <summary>
        /// Raised from native property callbacks through RawPropertyChanged, with the managed
        /// property name mapped from the native property type.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;


        // Dispatching

        private void RawStreamReceived(int streamType, int length, IntPtr stream)
        {
            // Chooses an event-args type by native stream type (3 to 11) and copies a fixed number
            // of floats for each. Any other type leaves x null, and the event is still raised with
            // null arguments.
            BoardStreamEventArgs x = null;
            if (streamType == 3)
            {
                // Type 3 copies four floats into the quaternion in stored order, so element 0
                // becomes the first constructor argument.
                var stream_ = new float[4];
                Marshal.Copy(stream, stream_, 0, 4);
                x = new BoardTaredQuaternionEventArgs(new Quaternionf(stream_[0], stream_[1], stream_[2], stream_[3]));
            }
            else if(streamType == 4)
            {
                var stream_ = new float[1];
                Marshal.Copy(stream, stream_, 0, 1);
                x = new BoardAbsoluteAltitudeEventArgs(stream_[0]);
            }
            else if(streamType == 5)
            {
                var stream_ = new float[3];
                Marshal.Copy(stream, stream_, 0, 3);
                x = new BoardLinearAccelerationEventArgs(new Vector3f(stream_[0], stream_[1], stream_[2]));
            }
            else if (streamType == 6)
            {
                // Type 6 is the only variable-size stream: the byte length divided by 4 gives the
                // float count, so 40 bytes yield 10 floats and 42 bytes also yield 10, dropping
                // the last two bytes.
                var stream_ = new float[length / 4];
                Marshal.Copy(stream, stream_, 0, length / 4);
                x = new BoardSensorsStateEventArgs(stream_);
            }
            else if (streamType == 7)
            {
                var stream_ = new float[3];
                Marshal.Copy(stream, stream_, 0, 3);
                x = new BoardRawAccelerationEventArgs(new Vector3f(stream_[0], stream_[1], stream_[2]));
            }
            else if (streamType == 8)
            {
                var stream_ = new float[3];
                Marshal.Copy(stream, stream_, 0, 3);
                x = new BoardMagneticFieldEventArgs(new Vector3f(stream_[0], stream_[1], stream_[2]));
            }
            else if (streamType == 9)
            {
                var stream_ = new float[3];
                Marshal.Copy(stream, stream_, 0, 3);
                x = new BoardGyroRateEventArgs(new Vector3f(stream_[0], stream_[1], stream_[2]));
            }
            else if (streamType == 10)
            {
                var stream_ = new float[1];
                Marshal.Copy(stream, stream_, 0, 1);
                x = new BoardTaredAltitudeEventArgs(stream_[0]);
            }
            else if (streamType == 11)
            {
                var stream_ = new float[1];
                Marshal.Copy(stream, stream_, 0, 1);
                x = new BoardRawPressureEventArgs(stream_[0]);
            }
            // Invoked synchronously inside the native callback, on whichever thread the native
            // side calls from.
            this.StreamReceived?.Invoke(this, x);
        }

        private void RawPropertyChanged(int propertyType)
        {
            // Stays null for a property type not listed below, and the event is then raised with a
            // null property name.
            string name = null;
            switch (propertyType)
            {
                case (int)BoardProperty.BoardStatus:
                    name = "Status";
                    break;
                case (int)BoardProperty.BatteryLevel:
                    name = "BatteryLevel";
                    break;
                case (int)BoardProperty.FirmwareVersion:
                    name = "FirmwareVersion";
                    break;
                case (int)BoardProperty.SerialNumber:
                    name = "SerialNumber";
                    break;
                case (int)BoardProperty.EmulationState:
                    name = "EmulationState";
                    break;
                case (int)BoardProperty.MagnetometerState:
                    name = "MagnetometerState";
                    break;
                case (int)BoardProperty.EmulationModes:
                    name = "EmulationModes";
                    break;
                case (int)BoardProperty.StreamTimeslots:
                    name = "StreamTimeslots";
                    break;
                case (int)BoardProperty.SensorsState:
                    name = "SensorsState";
                    break;
                case (int)BoardProperty.LinearAcceleration:
                    name = "LinearAcceleration";
                    break;
                case (int)BoardProperty.Altitude:
                    name = "Altitude";
                    break;
                case (int)BoardProperty.TaredQuaternion:
                    name = "TaredQuaternion";
                    break;
                case (int)BoardProperty.IndicatorColor:
                    name = "IndicatorColor";
                    break;
                case (int)BoardProperty.Temperature:
                    // The native Temperature property is published under the name
                    // BoardTemperature, not Temperature.
                    name = "BoardTemperature";
                    break;
                case (int)BoardProperty.BatteryVoltage:
                    name = "BatteryVoltage";
                    break;
                case (int)BoardProperty.MouseSetup:
                    name = "MouseSetup";
                    break;
                case (int)BoardProperty.JoystickSetup:
                    name = "JoystickSetup";
                    break;
                case (int)BoardProperty.FingerSetup:
                    name = "FingerSetup";
                    break;
                case (int)BoardProperty.InputAxisSetup:
                    name = "InputAxisSetup";
                    break;
                case (int)BoardProperty.AccelerationSetup:
                    name = "AccelerationSetup";
                    break;
                case (int)BoardProperty.BarometerSetup:
                    name = "BarometerSetup";
                    break;
            }
            // Raised for every native property change, including types mapped to names that this
            // class does not expose as properties.
            var e = new PropertyChangedEventArgs(name);
            this.PropertyChanged?.Invoke(this, e);
        }

        private static void AnyRawStreamReceived(int streamType, int length, IntPtr stream, IntPtr userInfo)
        {
            // Static so that one delegate shape serves every wrapper: userInfo is turned back into
            // the GCHandle, and its target receives the call as an instance call.
            var handle = GCHandle.FromIntPtr(userInfo);
            var target = handle.Target as BoardPeripheral;
            target.RawStreamReceived(streamType, length, stream);
        }

        private static void AnyRawPropertyChanged(int propertyType, IntPtr userInfo)
        {
            // Same routing as the stream trampoline, for property changes.
            var handle = GCHandle.FromIntPtr(userInfo);
            var target = handle.Target as BoardPeripheral;
            target.RawPropertyChanged(propertyType);
        }

        // Utils

        private byte[] GetProperty(short property)
        {
            // I know we can cache these value but I fear its dubious value.
            // First, this information is supposed to be constant 
            // but whereas the driver layer should certainly not doing it,
            // users may think caching at the Core layer become a commun thing and mess it.
            // It seems safer to not do it at all. I'm not sure how much performance we are loosing anyway.

            // Query for avaibility.
            var length = 0;
            // The lambda captures length, so the value the native side writes through ref is
            // visible here after Perform returns and sizes the buffer.
            Perform(() => SolvoMexBoardPeripheralGetProperty(this.handle, property, IntPtr.Zero, ref length));
            // /!\ Set as little code possible between the allocation and the release, otherwise we might leak memory on errors.
            var buffer = Marshal.AllocHGlobal(length);
            // length is passed by ref again, so the copy below uses whatever count this second
            // call leaves in it.
            Perform(() => SolvoMexBoardPeripheralGetProperty(this.handle, property, buffer, ref length));
            var result = new byte[length];
            Marshal.Copy(buffer, result, 0, length);
            // Freed only after the bytes are copied into the managed array, which is what the
            // method returns.
            Marshal.FreeHGlobal(buffer);
            return result;
        }
    }
}
