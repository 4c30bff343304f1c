// Stand-in for the SmartFoxServer 2X client API (Sfs2X): SFSArray, a list of typed values.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Sfs2X.Entities.Data
{
    public class SFSArray : ISFSArray
    {
        private readonly List<SFSDataWrapper> data = new List<SFSDataWrapper>();

        /// <summary>
        /// The real client also offers a static SFSArray.NewInstance(), which this stub lacks, so
        /// code built against it must use this constructor.
        /// </summary>
        public SFSArray()
        {
        }

        public int Size() => data.Count;
        internal SFSDataWrapper Wrapped(int index) => data[index];
        public void RemoveElementAt(int index) => data.RemoveAt(index);

        // Enumerating yields the element values.
        public IEnumerator GetEnumerator() => data.Select(w => w.Data).GetEnumerator();

        private T Get<T>(int index) => (T)data[index].Data;

        public int GetInt(int index) => Get<int>(index);
        public float GetFloat(int index) => Get<float>(index);
        public string GetUtfString(int index) => Get<string>(index);
        public ISFSObject GetSFSObject(int index) => Get<ISFSObject>(index);
        public ISFSArray GetSFSArray(int index) => Get<ISFSArray>(index);

        internal void Add(SFSDataWrapper val) => data.Add(val);
        public void AddInt(int val) => Add(new SFSDataWrapper(SFSDataType.INT, val));
        public void AddFloat(float val) => Add(new SFSDataWrapper(SFSDataType.FLOAT, val));
        public void AddUtfString(string val) => Add(new SFSDataWrapper(SFSDataType.UTF_STRING, val));
        public void AddSFSObject(ISFSObject val) => Add(new SFSDataWrapper(SFSDataType.SFS_OBJECT, val));
        public void AddSFSArray(ISFSArray val) => Add(new SFSDataWrapper(SFSDataType.SFS_ARRAY, val));
    }
}
