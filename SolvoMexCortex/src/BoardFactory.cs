/*
 * Creates a new native-backed board central on every call, with no caching.
 */
namespace SolvoMex.Cortex
{
    using SolvoMex.Base;

    public class BoardFactory
    {
        public IBoardCentral MakeBoardCentral()
        {
            return new BoardCentral();
        }
    }
}
