/*
 * Native interop helpers shared by the wrappers: the library name and release call, UTF-8 string
 * conversion in both directions, and Perform, which turns nonzero native statuses into exceptions.
 * Result carries a status, a domain and a fixed 96-byte text buffer.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace SolvoMex.Cortex
{
    using SolvoMex.Base;

    /// <summary>
    /// Opaque 96-byte text buffer embedded in Result.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 96)]
    struct ResultString
    {
        public string Text
        {
            get
            {
                // Copies this struct into unmanaged memory to get at its raw bytes, then decodes
                // up to the first zero byte: a buffer starting with bytes for "Err" followed by 0
                // yields "Err", and one with no zero decodes all 96 bytes.
                var bytes = new byte[size];
                var ptr = Marshal.AllocHGlobal(size);
                Marshal.StructureToPtr(this, ptr, true);
                Marshal.Copy(ptr, bytes, 0, size);
                Marshal.FreeHGlobal(ptr);
                int length = 0;
                while (length < size && bytes[length] != 0) length++;
                var text = Encoding.UTF8.GetString(bytes, 0, length);

                return text;
            }
        }

        // No need to call release on this object.

        // Must keep size in line with the value in cortex
        private const int size = 96;
    }

    /// <summary>
    /// Packed to 104 bytes: a 4-byte status, a 4-byte domain, then the 96-byte description.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct Result
    {
        /// <summary>
        /// Zero means success; Perform throws on any other value.
        /// </summary>
        public int Status;
        public int Domain;
        public ResultString Description;
    }

    static class Library
    {
        public const string Name = "SolvoMexCore.dll";

        /// <summary>
        /// Releases any native handle created by this library; the wrappers call it from their
        /// finalizers.
        /// </summary>
        [DllImport(Name, EntryPoint = "SolvoMexRelease")] public static extern void Release(IntPtr handle);

        public static IntPtr UTF8FromString(string managedString)
        {
            // One extra byte is reserved; the new array is zero-filled, so the buffer ends in a
            // zero terminator.
            byte[] inputBuffer = new byte[Encoding.UTF8.GetByteCount(managedString) + 1];
            Encoding.UTF8.GetBytes(managedString, 0, managedString.Length, inputBuffer, 0);

            // The caller receives unmanaged memory allocated with AllocHGlobal.
            IntPtr ptr = Marshal.AllocHGlobal(inputBuffer.Length);

            Marshal.Copy(inputBuffer, 0, ptr, inputBuffer.Length);

            return ptr;
        }

        /// <summary>
        /// Counts bytes up to the first zero, then decodes exactly that many, so the terminator is
        /// excluded.
        /// </summary>
        public static string StringFromUTF8(IntPtr nativeUtf8)
        {
            int len = 0;
            while (Marshal.ReadByte(nativeUtf8, len) != 0) ++len;
            byte[] buffer = new byte[len];
            Marshal.Copy(nativeUtf8, buffer, 0, buffer.Length);
            return Encoding.UTF8.GetString(buffer);
        }

        public static void Perform(Func<Result> operation)
        {
            var result = operation();
            if (result.Status != 0)
            {
                throw new DomainException(result.Status, result.Domain, result.Description.Text);
            }
        }

        /// <summary>
        /// Any nonzero int counts as failure and is thrown without details.
        /// </summary>
        public static void Perform(Func<int> operation)
        {
            if (operation() != 0)
                throw new InvalidOperationException();
        }

        /// <summary>
        /// Writes each loaded assembly's full name to the console and returns the first exact
        /// match, or null.
        /// </summary>
        public static System.Reflection.Assembly AssebmlyNamed(string fullName)
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            Console.WriteLine("!");
            foreach (var assembly in assemblies)
            {
                Console.WriteLine("> " + assembly.FullName);
                if (assembly.FullName == fullName)
                    return assembly;
            }
            return null;
        }
    }
}
