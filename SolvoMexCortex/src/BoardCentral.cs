/*
 * Wraps a native board-central handle: the constructor creates it, DiscoverPeripherals asks the
 * native side to search, and Peripherals turns the native count into managed peripheral wrappers.
 * Native failure results become exceptions through Library.Perform.
 */
using System;
using SolvoMex.Base;
using System.Runtime.InteropServices;

namespace SolvoMex.Cortex
{
    class BoardCentral : IBoardCentral
    {
        private readonly IntPtr handle;

        [DllImport(Library.Name)] private static extern IntPtr SolvoMexMakeBoardCentral();
        [DllImport(Library.Name)] private static extern Result SolvoMexBoardCentralDiscoverPeripherals(IntPtr boardCentral);
        [DllImport(Library.Name)] private static extern int SolvoMexBoardCentralCountPeripherals(IntPtr boardCentral);
        [DllImport(Library.Name)] private static extern IntPtr SolvoMexBoardCentralMakePeripheral(IntPtr boardCentral, int index);

        public BoardCentral()
        {
            this.handle = SolvoMexMakeBoardCentral();
        }

        /// <summary>
        /// Runs only when the wrapper is collected, releasing the native handle that the
        /// constructor created.
        /// </summary>
        ~BoardCentral()
        {
            Library.Release(this.handle);
        }

        public void DiscoverPeripherals()
        {
            Perform(() => SolvoMexBoardCentralDiscoverPeripherals(this.handle));
        }

        public IBoardPeripheral[] Peripherals
        {
            get
            {
                // Each read builds new wrappers, so two reads give distinct objects for the same
                // index, each connecting its own callbacks and releasing its own handle when
                // finalized.
                var count = SolvoMexBoardCentralCountPeripherals(this.handle);
                var result = new BoardPeripheral[count];
                for (int index = 0; index < count; index++)
                {
                    var object_ = new BoardPeripheral(SolvoMexBoardCentralMakePeripheral(this.handle, index));
                    result[index] = object_;
                }
                return result;
            }
        }

        private void Perform(Func<int> operation)
        {
            Library.Perform(operation);
        }

        private void Perform(Func<Result> operation)
        {
            Library.Perform(operation);
        }
    }
}
