// Stand-in for the SmartFoxServer 2X client API (Sfs2X): rooms (Room, SFSRoom).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Entities
{
    public interface Room
    {
        int Id { get; }
        string Name { get; }
        bool IsGame { get; }
        bool IsHidden { get; }
        bool IsPasswordProtected { get; }
        RoomVariable GetVariable(string name);
        List<RoomVariable> GetVariables();
    }

    public class SFSRoom : Room
    {
        private readonly Dictionary<string, RoomVariable> vars = new Dictionary<string, RoomVariable>();
        internal readonly List<User> users = new List<User>();

        internal SFSRoom(ISFSObject wire)
        {
            Id = wire.GetInt("i");
            Update(wire);
        }

        internal void Update(ISFSObject wire)
        {
            Name = wire.GetUtfString("n");
            IsGame = wire.GetBool("gm");
            vars.Clear();
            SetVariables(wire.GetSFSObject("v"));
        }

        public int Id { get; }
        public string Name { get; private set; }
        public bool IsGame { get; private set; }
        // The server stand-in has no hidden or locked rooms.
        public bool IsHidden => false;
        public bool IsPasswordProtected => false;
        /// <summary>
        /// Internal here, while SmartFox's Room exposes IsJoined publicly.
        /// </summary>
        internal bool IsJoined { get; set; }

        public RoomVariable GetVariable(string name) => vars.TryGetValue(name, out RoomVariable v) ? v : null;
        public bool ContainsVariable(string name) => vars.ContainsKey(name);
        public List<RoomVariable> GetVariables() => vars.Values.ToList();

        internal ArrayList SetVariables(ISFSObject wire) => VarTable.Apply(vars, wire, (n, v) => new SFSRoomVariable(n, v));
    }
}
