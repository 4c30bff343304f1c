// Stand-in for the SmartFoxServer 2X client API (Sfs2X): the ISFSObject/ISFSArray contracts the scripts use.
using System.Collections;
using Sfs2X.Util;

namespace Sfs2X.Entities.Data
{
    public interface ISFSObject
    {
        bool ContainsKey(string key);
        bool IsNull(string key);
        string[] GetKeys();
        SFSDataWrapper GetData(string key);
        string ToJson();

        bool GetBool(string key);
        int GetInt(string key);
        long GetLong(string key);
        float GetFloat(string key);
        double GetDouble(string key);
        string GetUtfString(string key);
        int[] GetIntArray(string key);
        ByteArray GetByteArray(string key);
        ISFSObject GetSFSObject(string key);
        ISFSArray GetSFSArray(string key);

        /// <summary>
        /// PutLong and PutByteArray are on SFSObject but not on this interface, unlike the real
        /// ISFSObject, so calling them needs an SFSObject reference.
        /// </summary>
        void PutBool(string key, bool val);
        void PutInt(string key, int val);
        void PutFloat(string key, float val);
        void PutDouble(string key, double val);
        void PutUtfString(string key, string val);
        void PutIntArray(string key, int[] val);
        void PutSFSObject(string key, ISFSObject val);
        void PutSFSArray(string key, ISFSArray val);
    }

    public interface ISFSArray : IEnumerable
    {
        int Size();
        void RemoveElementAt(int index);
        int GetInt(int index);
        float GetFloat(int index);
        string GetUtfString(int index);
        ISFSObject GetSFSObject(int index);
        ISFSArray GetSFSArray(int index);

        void AddInt(int val);
        void AddFloat(float val);
        void AddUtfString(string val);
        void AddSFSObject(ISFSObject val);
        void AddSFSArray(ISFSArray val);
    }
}
