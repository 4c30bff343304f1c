using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using SolvoMex.Base;
using SolvoMex.Cortex;
using Xunit;

namespace Tests.Glove
{
    /// <summary>
    /// The glove tests share the native logger and the process environment, so they run apart
    /// from every other test.
    /// </summary>
    [CollectionDefinition("SolvoMexCore", DisableParallelization = true)]
    public class SolvoMexCoreCollection
    {
    }

    /// <summary>
    /// The native board stand-in's settings (SOLVOMEX_*): it reads them with getenv, which
    /// Environment.SetEnvironmentVariable does not reach on Linux.
    /// </summary>
    public static class BoardSettings
    {
        /// <summary>
        /// Bound by the glibc file name, so these calls work only on Linux; overwrite 1 replaces
        /// any value already set.
        /// </summary>
        [DllImport("libc.so.6")] private static extern int setenv(string name, string value, int overwrite);
        [DllImport("libc.so.6")] private static extern int unsetenv(string name);

        /// <summary>
        /// Sets the setting, or with null takes it away.
        /// </summary>
        public static void Set(string name, string value)
        {
            if (value == null)
                unsetenv(name);
            else
                setenv(name, value, 1);
        }
    }

    /// <summary>
    /// The jobs through the glove library's public calls, over the native SolvoMexCore
    /// stand-in.
    /// </summary>
    [Collection("SolvoMexCore")]
    public class GloveTests
    {
        /// <summary>
        /// Setting every slot to 1 turns on all nine stream types; the first test then waits for
        /// nine distinct types to arrive.
        /// </summary>
        private static readonly StreamTimeslots EveryStream = new StreamTimeslots
        {
            TaredQuaternion = 1, AbsoluteAltitude = 1, LinearAcceleration = 1, SensorsState = 1, RawAcceleration = 1,
            MagneticField = 1, GyroRate = 1, TaredAltitude = 1, RawPressure = 1
        };

        /// <summary>
        /// Discovers with the given settings (null: the default), which hold for this discovery only.
        /// </summary>
        private static IBoardPeripheral[] Discover(string boards = null, string sensors = null)
        {
            // Both are in place before the central is made and discovers; a null argument clears
            // whatever an earlier call left.
            BoardSettings.Set("SOLVOMEX_BOARDS", boards);
            BoardSettings.Set("SOLVOMEX_SENSORS", sensors);
            try
            {
                var central = new BoardFactory().MakeBoardCentral();
                central.DiscoverPeripherals();
                return central.Peripherals;
            }
            finally
            {
                // This runs even when discovery throws, so the next Discover call, and the next
                // test, starts from the defaults.
                BoardSettings.Set("SOLVOMEX_BOARDS", null);
                BoardSettings.Set("SOLVOMEX_SENSORS", null);
            }
        }

        private static void WaitUntil(Func<bool> condition)
        {
            var clock = Stopwatch.StartNew();
            // Polls every 5 ms for up to 5 seconds.
            while (!condition() && clock.ElapsedMilliseconds < 5000)
                Thread.Sleep(5);
            // The condition is evaluated again here, so one that turns true right at the deadline
            // still passes.
            Assert.True(condition());
        }

        [Fact]
        public void DiscoverStartReceiveStreamsAndStop()
        {
            // "2" gives two boards and the list gives three sensor values; the second board, at
            // index 1, must report exactly 0.25, 0.5 and 0.75.
            var peripherals = Discover("2", "0.25,0.5,0.75");
            Assert.Equal(2, peripherals.Length);
            var board = peripherals[1];
            // The handler can fire while WaitUntil sleeps on the test thread, so results go into a
            // concurrent dictionary and the count is bumped with Interlocked.
            var received = new ConcurrentDictionary<BoardStreamType, BoardStreamEventArgs>();
            var count = 0;
            board.StreamReceived += (sender, e) =>
            {
                received[e.StreamType] = e;
                Interlocked.Increment(ref count);
            };

            // As the game does: the sensors state only.
            board.StreamTimeslotsWrite(new StreamTimeslots { SensorsState = (byte)BoardStreamType.SensorsState });
            // Writing timeslots alone does not connect: Status changes only when Start is called.
            Assert.Equal(BoardStatus.Disconnected, board.Status);
            board.Start();
            Assert.Equal(BoardStatus.Connected, board.Status);
            WaitUntil(() => received.ContainsKey(BoardStreamType.SensorsState));
            // The keys must be exactly this one type, which shows that no other stream was
            // switched on.
            Assert.Equal(new[] { BoardStreamType.SensorsState }, received.Keys);
            Assert.Equal(new[] { 0.25f, 0.5f, 0.75f }, ((BoardSensorsStateEventArgs)received[BoardStreamType.SensorsState]).Value);

            // Rewriting the timeslots while the board runs switches on the rest; a count of 9
            // needs each type to arrive at least once.
            board.StreamTimeslotsWrite(EveryStream);
            WaitUntil(() => received.Count == 9);
            board.Stop();
            Assert.Equal(BoardStatus.Disconnected, board.Status);
            // The count is taken after Stop and compared 50 ms later, so any event delivered after
            // Stop would fail the test.
            var stopped = count;
            Thread.Sleep(50);
            Assert.Equal(stopped, count);
        }

        [Fact]
        public void ReadAndWriteSettingsRaisePropertyChanged()
        {
            var board = Discover()[0];
            var changed = new List<string>();
            board.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            // Each write is followed by its read, and the asserts check the property that the read
            // fills; the list of expected names at the end follows this order of calls.
            board.SerialNumberWrite("SN-42");
            board.SerialNumberRead();
            Assert.Equal("SN-42", board.SerialNumber);
            board.MagnetometerStateWrite(true);
            board.MagnetometerStateRead();
            Assert.True(board.MagnetometerState);
            board.EmulationStateWrite(true);
            board.EmulationStateRead();
            Assert.True(board.EmulationState);
            var modes = new EmulationModes { Fingers = true, Barometer = true };
            board.EmulationModesWrite(modes);
            board.EmulationModesRead();
            Assert.Equal(modes, board.EmulationModes);
            var slots = new StreamTimeslots { GyroRate = 1, SensorsState = 1 };
            board.StreamTimeslotsWrite(slots);
            board.StreamTimeslotsRead();
            Assert.Equal(slots, board.StreamTimeslots);
            // Writes the descriptor at index 4 back unchanged, then reads it; the pair adds one
            // entry to changed.
            board.SensorDescriptorWrite(board.SensorDescriptor(4), 4);
            board.SensorDescriptorRead(4);
            board.FirmwareVersionRead();
            Assert.NotEmpty(board.FirmwareVersion);
            Assert.NotEmpty(board.Name);
            // Start and Stop each change Status, which gives the two "Status" entries that end the
            // list.
            board.Start();
            board.Stop();

            // The sensor descriptor has no property of its own: its read raises a null name.
            Assert.Equal(new[] { "SerialNumber", "MagnetometerState", "EmulationState", "EmulationModes", "StreamTimeslots", null, "FirmwareVersion", "Status", "Status" }, changed);
        }

        [Fact]
        public void LoggerEntriesGetTheLinesTheirLevelAdmits()
        {
            var board = Discover()[0];
            // Tare's line reaches Info, while the MagnetometerStateWrite line reaches only the
            // Debug entry, so info gets 1 line and debug gets 2.
            var info = new CallbackLogEntry(LogLevel.Info);
            var debug = new CallbackLogEntry(LogLevel.Debug);
            var infoLines = new List<string>();
            var debugLines = new List<string>();
            info.LogReceived += (sender, e) => infoLines.Add(e.Message);
            debug.LogReceived += (sender, e) => debugLines.Add(e.Message);
            try
            {
                Logger.Shared.AddEntry(info);
                Logger.Shared.AddEntry(debug);
                board.Tare();
                board.MagnetometerStateWrite(true);
                Assert.Single(infoLines);
                Assert.Equal(2, debugLines.Count);

                // With debug removed, Tare's line reaches info alone, and debug's count stays at
                // 2.
                Logger.Shared.RemoveEntry(debug);
                board.Tare();
                Assert.Equal(2, infoLines.Count);
                Assert.Equal(2, debugLines.Count);

                Logger.Shared.ClearEntries();
                board.Tare();
                Assert.Equal(2, infoLines.Count);
            }
            finally
            {
                // Logger.Shared outlives the test, so its entries are cleared even if an assert
                // fails.
                Logger.Shared.ClearEntries();
            }
        }

        [Fact]
        public void ABoardTheApplicationDropsIsFinalized()
        {
            // The board is created and started in a separate method so that no local in this frame
            // keeps it reachable; even started and with a handler attached, it must be collected.
            var dropped = StartedAndDropped();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Assert.False(dropped.IsAlive);
        }

        /// <summary>
        /// NoInlining keeps the board local from being folded into the caller's frame, where it
        /// could stay reachable across GC.Collect.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static WeakReference StartedAndDropped()
        {
            var board = Discover()[0];
            board.StreamReceived += (sender, e) => { };
            board.Start();
            return new WeakReference(board);
        }

        [Fact]
        public void FailingResultsRaiseExceptions()
        {
            // Two sensor values give indices 0 and 1, so index 2 is past the end and -1 is before
            // it.
            var board = Discover(sensors: "0.1,0.2")[0];

            // Both failures come back as DomainException, each with a non-zero status and domain
            // and a description that mentions the index.
            var read = Assert.Throws<DomainException>(() => board.SensorDescriptorRead(2));
            var write = Assert.Throws<DomainException>(() => board.SensorDescriptorWrite(default, -1));
            foreach (var e in new[] { read, write })
            {
                Assert.NotEqual(0, e.Status);
                Assert.NotEqual(0, e.Domain);
                Assert.Contains("index", e.Description);
            }

            // An int result other than 0 is a failure too.
            Assert.Throws<InvalidOperationException>(() => Library.Perform(() => 1));
        }
    }
}
