// Stand-in for the SmartFoxServer 2X client API (Sfs2X): the client's user and room registries.
using System.Collections.Generic;
using System.Linq;

namespace Sfs2X.Entities.Managers
{
    public class SFSUserManager
    {
        internal readonly Dictionary<int, User> users = new Dictionary<int, User>();

        public List<User> GetUserList() => users.Values.ToList();
        public User GetUserById(int id) => users.TryGetValue(id, out User u) ? u : null;
        public User GetUserByName(string name) => users.Values.FirstOrDefault(u => u.Name == name);
    }

    public class SFSRoomManager
    {
        internal readonly Dictionary<int, SFSRoom> rooms = new Dictionary<int, SFSRoom>();

        public List<Room> GetRoomList() => rooms.Values.Cast<Room>().ToList();
        public Room GetRoomByName(string name) => rooms.Values.FirstOrDefault(r => r.Name == name);
    }
}
