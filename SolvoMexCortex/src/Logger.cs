using System;
using SolvoMex.Base;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace SolvoMex.Cortex
{
    /// <summary>
    /// Generic log entry. Abstract class.
    /// </summary>
    public abstract class LogEntry
    {
        /// <summary>
        /// Native entry handle set by subclasses. The logger passes it to the native add and remove
        /// calls.
        /// </summary>
        internal IntPtr Handle;
    }

    /// <summary>
    /// Managed object for the underlying logger implementation.
    /// </summary>
    public class Logger
    {
        /// <summary>
        /// Shared instance across program.
        /// </summary>
        public static Logger Shared = new Logger(GetLogger());

        /// <summary>
        /// One native logger is shared process-wide and backs Shared.
        /// </summary>
        [DllImport(Library.Name, EntryPoint = "SolvoMexGetLogger")] private static extern IntPtr GetLogger();
        [DllImport(Library.Name, EntryPoint = "SolvoMexLoggerAddEntry")] private static extern void AddEntry(IntPtr logger, IntPtr entry);
        [DllImport(Library.Name, EntryPoint = "SolvoMexLoggerRemoveEntry")] private static extern void RemoveEntry(IntPtr logger, IntPtr entry);
        [DllImport(Library.Name, EntryPoint = "SolvoMexLoggerClearEntries")] private static extern void ClearEntries(IntPtr logger);

        private readonly IntPtr handle;

        /// <summary>
        /// Keeps managed references to added entries so they stay reachable while registered
        /// natively.
        /// </summary>
        private List<LogEntry> entries;

        /// <summary>
        /// New logger instance.
        /// </summary>
        protected Logger(IntPtr handle)
        {
            this.handle = handle;
            this.entries = new List<LogEntry>();
        }

        ~Logger()
        {
            // Clears only the native registrations; the managed list is left as is.
            this.ClearEntries();
        }

        /// <summary>
        /// Add an entry to log.
        /// </summary>
        public void AddEntry(LogEntry entry)
        {
            // The entry goes into the managed list first, then is registered natively with its
            // handle.
            entries.Add(entry);
            AddEntry(this.handle, entry.Handle);
        }

        /// <summary>
        /// Remove an entry from log.
        /// </summary>
        public void RemoveEntry(LogEntry entry)
        {
            // Removing an entry that was never added leaves the list unchanged, and the native
            // call is still made.
            entries.Remove(entry);
            RemoveEntry(this.handle, entry.Handle);
        }

        /// <summary>
        /// Remove all entries.
        /// </summary>
        public void ClearEntries()
        {
            // Only the native side is cleared; the managed list keeps its references.
            ClearEntries(this.handle);
        }
    }

    /// <summary>
    /// EventArgs-derived for callback log.
    /// </summary>
    public class CallbackLogEntryEventArgs : EventArgs
    {
        /// <summary>
        /// Callback log message.
        /// </summary>
        public readonly string Message;

        /// <summary>
        /// New callback log message.
        /// </summary>
        public CallbackLogEntryEventArgs(string message)
        {
            Message = message;
        }
    }

    /// <summary>
    /// Callback-based log entry implementation.
    /// </summary>
    public class CallbackLogEntry : LogEntry
    {
        /// <summary>
        /// Log level.
        /// </summary>
        public readonly LogLevel Level;

        // Methods

        [DllImport(Library.Name, EntryPoint = "SolvoMexMakeCallbackLogEntry")] private static extern IntPtr Make(int level, LogEntrySignal callback, IntPtr userInfo);

        /// <summary>
        /// Native signature; message is a zero-terminated UTF-8 pointer.
        /// </summary>
        private delegate void LogEntrySignal(IntPtr message, IntPtr userInfo);
        private static readonly LogEntrySignal signal = AnyLogReceived;

        // Events

        public event CallbackLogEntryEventHandler LogReceived;

        private readonly IntPtr ThisHandle;

        /// <summary>
        /// New log entry.
        /// </summary>
        public CallbackLogEntry(LogLevel level)
        {
            this.Level = level;
            // The GCHandle is allocated before Make so the callback can resolve this instance. It is
            // weak, so a dropped entry is still finalized; the logger keeps the entries it holds.
            this.ThisHandle = GCHandle.ToIntPtr(GCHandle.Alloc(this, GCHandleType.WeakTrackResurrection));
            // The level crosses to native as its int value, from 1 to 5.
            this.Handle = Make((int)this.Level, signal, this.ThisHandle);
        }

        ~CallbackLogEntry()
        {
            // Releases the native entry created by Make.
            Library.Release(this.Handle);
            GCHandle.FromIntPtr(this.ThisHandle).Free();
        }

        /// <summary>
        /// Forward log event as an event.
        /// </summary>
        protected void CoreLogReceived(string message)
        {
            this.LogReceived?.Invoke(this, new CallbackLogEntryEventArgs(message));
        }

        /// <summary>
        /// Static trampoline; the instance is recovered from userInfo.
        /// </summary>
        private static void AnyLogReceived(IntPtr message, IntPtr userInfo)
        {
            var handle = GCHandle.FromIntPtr(userInfo);
            var target = handle.Target as CallbackLogEntry;
            // The message is decoded as zero-terminated UTF-8 before the event is raised.
            target.CoreLogReceived(Library.StringFromUTF8(message));
        }
    }

    public delegate void CallbackLogEntryEventHandler(object sender, CallbackLogEntryEventArgs e);
}
