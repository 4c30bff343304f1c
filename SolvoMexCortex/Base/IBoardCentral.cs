namespace SolvoMex.Base
{
    /// <summary>
    /// Finds the boards in reach and hands out one peripheral per board.
    /// </summary>
    public interface IBoardCentral
    {
        void DiscoverPeripherals();

        IBoardPeripheral[] Peripherals { get; }
    }
}
