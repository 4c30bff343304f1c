// Stand-in for the SmartFoxServer 2X client API (Sfs2X): one typed value of an SFSObject/SFSArray.
namespace Sfs2X.Entities.Data
{
    public enum SFSDataType
    {
        NULL = 0, BOOL = 1, INT = 4, LONG = 5, FLOAT = 6, DOUBLE = 7,
        UTF_STRING = 8, BYTE_ARRAY = 10, INT_ARRAY = 12, SFS_ARRAY = 17, SFS_OBJECT = 18
    }

    public class SFSDataWrapper
    {
        public SFSDataWrapper(SFSDataType type, object data)
        {
            Type = (int)type;
            Data = data;
        }

        public int Type { get; }
        public object Data { get; }
    }
}
