namespace SolvoMex.Base
{
    public enum BoardStatus
    {
        Disconnected,
        Connected,
        ConnectionFailed
    }

    /// <summary>
    /// The stream types as the native board sends them (3 to 11).
    /// </summary>
    public enum BoardStreamType
    {
        TaredQuaternion = 3,
        AbsoluteAltitude,
        LinearAcceleration,
        SensorsState,
        RawAcceleration,
        MagneticField,
        GyroRate,
        TaredAltitude,
        RawPressure
    }

    /// <summary>
    /// The property ids the native property callback passes.
    /// </summary>
    public enum BoardProperty
    {
        BoardStatus = 1,
        BatteryLevel,
        FirmwareVersion,
        SerialNumber,
        EmulationState,
        MagnetometerState,
        EmulationModes,
        StreamTimeslots,
        SensorsState,
        LinearAcceleration,
        Altitude,
        TaredQuaternion,
        IndicatorColor,
        Temperature,
        BatteryVoltage,
        MouseSetup,
        JoystickSetup,
        FingerSetup,
        InputAxisSetup,
        AccelerationSetup,
        BarometerSetup
    }
}
