using System.Runtime.InteropServices;

namespace SolvoMex.Base
{
    /// <summary>
    /// Which streams a started board sends: one byte per stream type, in type order (3 to 11).
    /// A non-zero slot means that stream is sent. Crosses to native by value.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct StreamTimeslots
    {
        public byte TaredQuaternion;
        public byte AbsoluteAltitude;
        public byte LinearAcceleration;
        public byte SensorsState;
        public byte RawAcceleration;
        public byte MagneticField;
        public byte GyroRate;
        public byte TaredAltitude;
        public byte RawPressure;
    }

    /// <summary>
    /// A board's description of one of its sensors, kept and passed on as the board gives it.
    /// Crosses to native by value.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SensorDescriptor
    {
    }

    /// <summary>
    /// Which inputs the board emulates.
    /// </summary>
    public struct EmulationModes
    {
        public bool Mouse;
        public bool Joystick;
        public bool Fingers;
        public bool InputAxis;
        public bool Acceleration;
        public bool Barometer;
    }

    public struct Quaternionf
    {
        public readonly float X;
        public readonly float Y;
        public readonly float Z;
        public readonly float W;

        public Quaternionf(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }
    }

    public struct Vector3f
    {
        public readonly float X;
        public readonly float Y;
        public readonly float Z;

        public Vector3f(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }
}
