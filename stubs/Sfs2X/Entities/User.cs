// Stand-in for the SmartFoxServer 2X client API (Sfs2X): users (User, SFSUser).
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Entities
{
    public interface User
    {
        int Id { get; }
        string Name { get; }
        bool IsItMe { get; }
        UserVariable GetVariable(string name);
    }

    public class SFSUser : User
    {
        private readonly Dictionary<string, UserVariable> vars = new Dictionary<string, UserVariable>();

        internal SFSUser(ISFSObject wire, bool isItMe)
        {
            Id = wire.GetInt("i");
            Name = wire.GetUtfString("n");
            IsItMe = isItMe;
            SetVariables(wire.GetSFSObject("v"));
        }

        public int Id { get; }
        public string Name { get; }
        public bool IsItMe { get; }

        public UserVariable GetVariable(string name) => vars.TryGetValue(name, out UserVariable v) ? v : null;

        internal ArrayList SetVariables(ISFSObject wire) => VarTable.Apply(vars, wire, (n, v) => new SFSUserVariable(n, v));
    }

    internal static class VarTable
    {
        // Applies variables as they come on the wire (name -> value, NULL deletes) and gives the changed names.
        public static ArrayList Apply<T>(Dictionary<string, T> vars, ISFSObject wire, System.Func<string, object, T> make)
        {
            ArrayList changed = new ArrayList();
            if (wire == null) return changed;
            foreach (string name in wire.GetKeys())
            {
                object val = wire.GetData(name).Data;
                if (val == null) vars.Remove(name);
                else vars[name] = make(name, val);
                changed.Add(name);
            }
            return changed;
        }
    }
}
