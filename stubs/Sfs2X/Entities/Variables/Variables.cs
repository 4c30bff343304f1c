// Stand-in for the SmartFoxServer 2X client API (Sfs2X): room and user variables.
using System;
using Sfs2X.Entities.Data;

namespace Sfs2X.Entities.Variables
{
    public interface Variable
    {
        string Name { get; }
        object Value { get; }
        bool GetBoolValue();
        int GetIntValue();
        double GetDoubleValue();
        string GetStringValue();
        ISFSObject GetSFSObjectValue();
        ISFSArray GetSFSArrayValue();
    }

    public interface RoomVariable : Variable
    {
    }

    public interface UserVariable : Variable
    {
    }

    public abstract class BaseVariable : Variable
    {
        protected BaseVariable(string name, object val)
        {
            Name = name;
            Value = val;
            Type = val switch
            {
                null => SFSDataType.NULL,
                bool => SFSDataType.BOOL,
                int => SFSDataType.INT,
                double => SFSDataType.DOUBLE,
                string => SFSDataType.UTF_STRING,
                ISFSObject => SFSDataType.SFS_OBJECT,
                ISFSArray => SFSDataType.SFS_ARRAY,
                _ => throw new ArgumentException("Unsupported variable type: " + val.GetType().Name + " (" + name + ")")
            };
        }

        public string Name { get; }
        public object Value { get; }
        // The value's type on the wire.
        internal SFSDataType Type { get; }

        public bool GetBoolValue() => (bool)Value;
        public int GetIntValue() => (int)Value;
        public double GetDoubleValue() => (double)Value;
        public string GetStringValue() => (string)Value;
        public ISFSObject GetSFSObjectValue() => (ISFSObject)Value;
        public ISFSArray GetSFSArrayValue() => (ISFSArray)Value;
    }

    public class SFSUserVariable : BaseVariable, UserVariable
    {
        public SFSUserVariable(string name, object val) : base(name, val)
        {
        }
    }

    public class SFSRoomVariable : BaseVariable, RoomVariable
    {
        public SFSRoomVariable(string name, object val) : base(name, val)
        {
        }
    }
}
