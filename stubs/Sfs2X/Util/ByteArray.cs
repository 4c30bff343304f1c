// Stand-in for the SmartFoxServer 2X client API (Sfs2X): ByteArray, the binary value type.
namespace Sfs2X.Util
{
    public class ByteArray
    {
        public ByteArray(byte[] bytes)
        {
            Bytes = bytes;
        }

        public byte[] Bytes { get; }
    }
}
