/*
 * Declares what a caller can do with one board: start and stop it, read and write its settings,
 * and send it one-shot commands such as tare or reboot. Settings come in Read/Write pairs, except
 * FirmwareVersion, which can only be read.
 */
using System.ComponentModel;

namespace SolvoMex.Base
{
    /// <summary>
    /// One board: its streams, settings and commands. A ...Read call asks the board and raises
    /// PropertyChanged when the answer is in; the property then gives the value.
    /// </summary>
    public interface IBoardPeripheral : INotifyPropertyChanged
    {
        void Start();
        void Stop();

        /// <summary>
        /// Sensor descriptors are kept per index, so the getter is a method that takes the same
        /// index that was passed to SensorDescriptorRead.
        /// </summary>
        SensorDescriptor SensorDescriptor(int index);
        void SensorDescriptorRead(int index);
        void SensorDescriptorWrite(SensorDescriptor value, int index);
        void MagnetometerStateRead();
        void MagnetometerStateWrite(bool value);
        void EmulationStateRead();
        void EmulationStateWrite(bool value);
        void EmulationModesRead();
        void EmulationModesWrite(EmulationModes value);
        void StreamTimeslotsRead();
        /// <summary>
        /// Non-zero slots in the value written here choose which streams the board sends once
        /// started.
        /// </summary>
        void StreamTimeslotsWrite(StreamTimeslots value);
        void FirmwareVersionRead();
        void SerialNumberRead();
        void SerialNumberWrite(string value);

        void RebootBoard();
        void Tare();
        void ResetFilter();
        void CalibrateGyro();
        void CalibrateBaro();
        void CommitBoard();
        void BootBoardToDFU();
        void ResetBoard();

        string Name { get; }
        BoardStatus Status { get; }
        bool MagnetometerState { get; }
        bool EmulationState { get; }
        EmulationModes EmulationModes { get; }
        StreamTimeslots StreamTimeslots { get; }
        string FirmwareVersion { get; }
        string SerialNumber { get; }

        event BoardStreamEventHandler StreamReceived;
    }
}
