/*
 * Sets up console logging, then drives one board through a fixed sequence: read its identity,
 * subscribe to its readings, choose streams, start, wait and stop. Readings reach the console
 * through the StreamReceived handler, which hands each event-args subclass to Describe for
 * formatting.
 */
using System;
using System.Threading;
using SolvoMex.Base;
using SolvoMex.Cortex;

// Discovers the boards, starts the first one on every stream for a short while, prints what
// arrives and the board's settings, then stops it. The board's input comes from SOLVOMEX_SENSORS
// (a comma list of floats, e.g. 0.1,0.5,0.9) and the number of boards from SOLVOMEX_BOARDS.
static class Program
{
    static void Main()
    {
        var log = new CallbackLogEntry(LogLevel.Info);
        // The handler is attached before the entry is added to Logger.Shared, so the entry already
        // has its subscriber when it is registered.
        log.LogReceived += (sender, e) => Console.WriteLine("log: " + e.Message);
        Logger.Shared.AddEntry(log);

        var central = new BoardFactory().MakeBoardCentral();
        central.DiscoverPeripherals();
        var peripherals = central.Peripherals;
        Console.WriteLine("boards: " + peripherals.Length);
        // With no boards the program ends here, since peripherals[0] below would throw
        // IndexOutOfRangeException.
        if (peripherals.Length == 0)
        {
            return;
        }

        var board = peripherals[0];
        board.FirmwareVersionRead();
        Console.WriteLine("name: " + board.Name + ", serial: " + board.SerialNumber + ", firmware: " + board.FirmwareVersion + ", status: " + board.Status);

        var printed = 0;
        board.StreamReceived += (sender, e) =>
        {
            // printed counts every reading, and only the first nine are written out, but the final
            // line reports the full count. Interlocked keeps the count exact if readings arrive on
            // more than one thread.
            if (Interlocked.Increment(ref printed) <= 9)
            {
                Console.WriteLine("stream " + e.StreamType + ": " + Describe(e));
            }
        };
        // All nine slots are set to 1, so every stream type is requested. The handler and the
        // timeslots are both in place before Start.
        board.StreamTimeslotsWrite(new StreamTimeslots
        {
            TaredQuaternion = 1, AbsoluteAltitude = 1, LinearAcceleration = 1, SensorsState = 1, RawAcceleration = 1,
            MagneticField = 1, GyroRate = 1, TaredAltitude = 1, RawPressure = 1
        });
        board.Start();
        Console.WriteLine("status: " + board.Status);
        // Readings are gathered during these 100 ms between Start and Stop.
        Thread.Sleep(100);
        board.Stop();
        Console.WriteLine("status: " + board.Status + ", readings received: " + printed);
    }

    static string Describe(BoardStreamEventArgs e)
    {
        // Matches on the runtime subclass, and any subclass without a case prints "?". For
        // example, a sensors state of {0.1, 0.5} gives "0.1, 0.5". Floats are formatted with the
        // current culture.
        switch (e)
        {
            case BoardSensorsStateEventArgs s: return string.Join(", ", s.Value);
            case BoardTaredQuaternionEventArgs q: return $"({q.Value.X}, {q.Value.Y}, {q.Value.Z}, {q.Value.W})";
            case BoardLinearAccelerationEventArgs v: return Show(v.Value);
            case BoardRawAccelerationEventArgs v: return Show(v.Value);
            case BoardMagneticFieldEventArgs v: return Show(v.Value);
            case BoardGyroRateEventArgs v: return Show(v.Value);
            case BoardAbsoluteAltitudeEventArgs f: return f.Value.ToString();
            case BoardTaredAltitudeEventArgs f: return f.Value.ToString();
            case BoardRawPressureEventArgs f: return f.Value.ToString();
            default: return "?";
        }
    }

    static string Show(Vector3f v)
    {
        return $"({v.X}, {v.Y}, {v.Z})";
    }
}
