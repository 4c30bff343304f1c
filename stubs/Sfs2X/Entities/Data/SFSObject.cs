// Stand-in for the SmartFoxServer 2X client API (Sfs2X): SFSObject, a key -> typed value map.
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Util;

namespace Sfs2X.Entities.Data
{
    public class SFSObject : ISFSObject
    {
        private readonly OrderedDictionary<string, SFSDataWrapper> data = new OrderedDictionary<string, SFSDataWrapper>();

        /// <summary>
        /// The real client also offers a static SFSObject.NewInstance(), which this stub lacks, so
        /// code built against it must use this constructor.
        /// </summary>
        public SFSObject()
        {
        }

        public bool ContainsKey(string key) => data.ContainsKey(key);
        public bool IsNull(string key) => !data.TryGetValue(key, out SFSDataWrapper w) || w.Type == (int)SFSDataType.NULL;
        public string[] GetKeys() => data.Keys.ToArray();
        public SFSDataWrapper GetData(string key) => data.TryGetValue(key, out SFSDataWrapper w) ? w : null;
        public void RemoveElement(string key) => data.Remove(key);
        public int Size() => data.Count;
        public string ToJson() => Json.Write(this);

        // A missing key gives the default; a present one is cast strictly, as the real client does.
        private T Get<T>(string key) => data.TryGetValue(key, out SFSDataWrapper w) ? (T)w.Data : default;

        public bool GetBool(string key) => Get<bool>(key);
        public int GetInt(string key) => Get<int>(key);
        public long GetLong(string key) => Get<long>(key);
        public float GetFloat(string key) => Get<float>(key);
        public double GetDouble(string key) => Get<double>(key);
        public string GetUtfString(string key) => Get<string>(key);
        public int[] GetIntArray(string key) => Get<int[]>(key);
        public ByteArray GetByteArray(string key) => Get<ByteArray>(key);
        public ISFSObject GetSFSObject(string key) => Get<ISFSObject>(key);
        public ISFSArray GetSFSArray(string key) => Get<ISFSArray>(key);

        internal void Put(string key, SFSDataWrapper val) => data[key] = val;
        public void PutBool(string key, bool val) => Put(key, new SFSDataWrapper(SFSDataType.BOOL, val));
        public void PutInt(string key, int val) => Put(key, new SFSDataWrapper(SFSDataType.INT, val));
        public void PutFloat(string key, float val) => Put(key, new SFSDataWrapper(SFSDataType.FLOAT, val));
        public void PutDouble(string key, double val) => Put(key, new SFSDataWrapper(SFSDataType.DOUBLE, val));
        public void PutLong(string key, long val) => Put(key, new SFSDataWrapper(SFSDataType.LONG, val));
        public void PutUtfString(string key, string val) => Put(key, new SFSDataWrapper(SFSDataType.UTF_STRING, val));
        public void PutIntArray(string key, int[] val) => Put(key, new SFSDataWrapper(SFSDataType.INT_ARRAY, val));
        public void PutByteArray(string key, ByteArray val) => Put(key, new SFSDataWrapper(SFSDataType.BYTE_ARRAY, val));
        public void PutSFSObject(string key, ISFSObject val) => Put(key, new SFSDataWrapper(SFSDataType.SFS_OBJECT, val));
        public void PutSFSArray(string key, ISFSArray val) => Put(key, new SFSDataWrapper(SFSDataType.SFS_ARRAY, val));
    }
}
