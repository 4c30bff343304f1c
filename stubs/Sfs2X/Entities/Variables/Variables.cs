// Stand-in for the SmartFoxServer 2X client API (Sfs2X): room and user variables.
using System;
using Sfs2X.Entities.Data;

namespace Sfs2X.Entities.Variables
{
    public enum VariableType
    {
        NULL = 0, BOOL = 1, INT = 2, DOUBLE = 3, STRING = 4, OBJECT = 5, ARRAY = 6
    }

    public interface Variable
    {
        string Name { get; }
        VariableType Type { get; }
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
                null => VariableType.NULL,
                bool => VariableType.BOOL,
                int => VariableType.INT,
                double => VariableType.DOUBLE,
                string => VariableType.STRING,
                ISFSObject => VariableType.OBJECT,
                ISFSArray => VariableType.ARRAY,
                _ => throw new ArgumentException("Unsupported variable type: " + val.GetType().Name + " (" + name + ")")
            };
        }

        public string Name { get; }
        public VariableType Type { get; }
        public object Value { get; }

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
