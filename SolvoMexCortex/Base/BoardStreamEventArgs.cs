/*
 * Gives each kind of board reading its own event-args type. The abstract base records which stream
 * the reading came from. Each subclass adds a readonly Value typed for that stream: Quaternionf,
 * Vector3f, float or float[]. Each subclass constructor passes its fixed BoardStreamType to the
 * base, so StreamType and the subclass always agree. A handler can therefore get the value by
 * testing which subclass it was given.
 */
using System;

namespace SolvoMex.Base
{
    public delegate void BoardStreamEventHandler(object sender, BoardStreamEventArgs e);

    /// <summary>
    /// One reading of a board stream; the subclass for its type carries the value.
    /// </summary>
    public abstract class BoardStreamEventArgs : EventArgs
    {
        public readonly BoardStreamType StreamType;

        /// <summary>
        /// Protected, so only subclasses can create a reading, and each subclass chooses its own
        /// stream type.
        /// </summary>
        protected BoardStreamEventArgs(BoardStreamType streamType)
        {
            StreamType = streamType;
        }
    }

    public class BoardTaredQuaternionEventArgs : BoardStreamEventArgs
    {
        public readonly Quaternionf Value;

        /// <summary>
        /// Quaternionf is a struct, so the value is copied into the readonly field and can't be
        /// changed afterwards through this object.
        /// </summary>
        public BoardTaredQuaternionEventArgs(Quaternionf value) : base(BoardStreamType.TaredQuaternion)
        {
            Value = value;
        }
    }

    public class BoardAbsoluteAltitudeEventArgs : BoardStreamEventArgs
    {
        public readonly float Value;

        public BoardAbsoluteAltitudeEventArgs(float value) : base(BoardStreamType.AbsoluteAltitude)
        {
            Value = value;
        }
    }

    public class BoardLinearAccelerationEventArgs : BoardStreamEventArgs
    {
        public readonly Vector3f Value;

        public BoardLinearAccelerationEventArgs(Vector3f value) : base(BoardStreamType.LinearAcceleration)
        {
            Value = value;
        }
    }

    /// <summary>
    /// The glove's sensor readings, one float per sensor.
    /// </summary>
    public class BoardSensorsStateEventArgs : BoardStreamEventArgs
    {
        /// <summary>
        /// Stores the caller's array reference as it is. The field is readonly, but the array's
        /// elements can still be changed by anyone holding the same array.
        /// </summary>
        public readonly float[] Value;

        public BoardSensorsStateEventArgs(float[] value) : base(BoardStreamType.SensorsState)
        {
            Value = value;
        }
    }

    public class BoardRawAccelerationEventArgs : BoardStreamEventArgs
    {
        public readonly Vector3f Value;

        public BoardRawAccelerationEventArgs(Vector3f value) : base(BoardStreamType.RawAcceleration)
        {
            Value = value;
        }
    }

    public class BoardMagneticFieldEventArgs : BoardStreamEventArgs
    {
        public readonly Vector3f Value;

        public BoardMagneticFieldEventArgs(Vector3f value) : base(BoardStreamType.MagneticField)
        {
            Value = value;
        }
    }

    public class BoardGyroRateEventArgs : BoardStreamEventArgs
    {
        public readonly Vector3f Value;

        public BoardGyroRateEventArgs(Vector3f value) : base(BoardStreamType.GyroRate)
        {
            Value = value;
        }
    }

    public class BoardTaredAltitudeEventArgs : BoardStreamEventArgs
    {
        public readonly float Value;

        public BoardTaredAltitudeEventArgs(float value) : base(BoardStreamType.TaredAltitude)
        {
            Value = value;
        }
    }

    public class BoardRawPressureEventArgs : BoardStreamEventArgs
    {
        public readonly float Value;

        public BoardRawPressureEventArgs(float value) : base(BoardStreamType.RawPressure)
        {
            Value = value;
        }
    }
}
