// Stand-in for the SmartFoxServer 2X client's variables (Sfs2X.Entities.Variables): user, room and MMO item variables.
using System;
using Sfs2X.Entities.Data;

namespace Sfs2X.Entities.Variables
{
    public enum VariableType
    {
        NULL = 0,
        BOOL = 1,
        INT = 2,
        DOUBLE = 3,
        STRING = 4,
        OBJECT = 5,
        ARRAY = 6
    }

    public interface Variable
    {
        string Name { get; }
        VariableType Type { get; }
        object Value { get; }
        bool IsNull();
        bool GetBoolValue();
        int GetIntValue();
        double GetDoubleValue();
        string GetStringValue();
        ISFSObject GetSFSObjectValue();
        ISFSArray GetSFSArrayValue();
    }

    public interface UserVariable : Variable
    {
    }

    public interface RoomVariable : Variable
    {
    }

    public interface IMMOItemVariable : Variable
    {
    }

    // The type follows the value: whole numbers are kept as int, float and double as double.
    public class BaseVariable : Variable
    {
        public BaseVariable(string name, object value)
        {
            Name = name;
            switch (value)
            {
                case null: Type = VariableType.NULL; break;
                case bool: Type = VariableType.BOOL; break;
                case int or short or byte or long: Type = VariableType.INT; value = Convert.ToInt32(value); break;
                case float or double: Type = VariableType.DOUBLE; value = Convert.ToDouble(value); break;
                case string: Type = VariableType.STRING; break;
                case ISFSObject: Type = VariableType.OBJECT; break;
                case ISFSArray: Type = VariableType.ARRAY; break;
                default: throw new ArgumentException("Unsupported variable type: " + value.GetType());
            }
            Value = value;
        }

        public string Name { get; }
        public VariableType Type { get; }
        public object Value { get; }
        public bool IsNull() => Type == VariableType.NULL;
        public bool GetBoolValue() => (bool)Value;
        public int GetIntValue() => (int)Value;
        public double GetDoubleValue() => (double)Value;
        public string GetStringValue() => (string)Value;
        public ISFSObject GetSFSObjectValue() => (ISFSObject)Value;
        public ISFSArray GetSFSArrayValue() => (ISFSArray)Value;
    }

    public class SFSUserVariable : BaseVariable, UserVariable
    {
        public SFSUserVariable(string name, object value) : base(name, value)
        {
        }
    }

    public class SFSRoomVariable : BaseVariable, RoomVariable
    {
        public SFSRoomVariable(string name, object value) : base(name, value)
        {
        }
    }

    public class MMOItemVariable : BaseVariable, IMMOItemVariable
    {
        public MMOItemVariable(string name, object value) : base(name, value)
        {
        }
    }
}
