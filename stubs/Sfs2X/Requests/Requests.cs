// Stand-in for the SmartFoxServer 2X client API (Sfs2X): the requests the scripts send. Each one
// becomes a wire message (Protocol/Wire.cs) whose command names the request.
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Exceptions;

namespace Sfs2X.Requests
{
    public abstract class BaseRequest
    {
        internal readonly string Command;
        internal readonly SFSObject Data = new SFSObject();

        protected BaseRequest(string command)
        {
            Command = command;
        }

        // Fills in what depends on the client's state (the zone, the last joined room).
        internal virtual void Prepare(SmartFox sfs)
        {
        }

        internal static int RoomId(Room room, SmartFox sfs) => (room ?? sfs.LastJoinedRoom)?.Id ?? -1;

        internal static SFSObject EncodeVars(IEnumerable<Variable> vars)
        {
            SFSObject wire = new SFSObject();
            foreach (BaseVariable v in vars) wire.Put(v.Name, new SFSDataWrapper(v.Type, v.Value));
            return wire;
        }
    }

    public class LoginRequest : BaseRequest
    {
        private readonly string zone;

        /// <summary>
        /// The password and the parameters are ignored and never sent, unlike SmartFox's
        /// LoginRequest, which passes both to the server.
        /// </summary>
        public LoginRequest(string userName, string password = "", string zoneName = "", ISFSObject parameters = null) : base("login")
        {
            Data.PutUtfString("un", userName ?? "");
            zone = zoneName;
        }

        internal override void Prepare(SmartFox sfs)
        {
            Data.PutUtfString("zn", string.IsNullOrEmpty(zone) ? sfs.Config?.Zone ?? "" : zone);
        }
    }

    public class JoinRoomRequest : BaseRequest
    {
        private readonly int? roomIdToLeave;

        // id is a room name or a Room. By default the last joined room is left; a negative
        // roomIdToLeave leaves none.
        public JoinRoomRequest(object id, string pass = null, int? roomIdToLeave = null) : base("join")
        {
            // Only a room name or a Room is accepted and the password is not sent, whereas
            // SmartFox's JoinRoomRequest also takes a numeric room id and sends the password.
            if (id is string name) Data.PutUtfString("n", name);
            else if (id is Room room) Data.PutInt("i", room.Id);
            else throw new SFSValidationError("JoinRoomRequest: missing room name");
            this.roomIdToLeave = roomIdToLeave;
        }

        internal override void Prepare(SmartFox sfs)
        {
            Data.PutInt("l", roomIdToLeave ?? RoomId(null, sfs));
        }
    }

    public class RoomSettings
    {
        public RoomSettings(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
        public string GroupId { get; set; } = "default";
        public bool IsGame { get; set; }
        public int MaxUsers { get; set; } = 10;
        public int MaxSpectators { get; set; }
        public List<RoomVariable> Variables { get; set; } = new List<RoomVariable>();
    }

    public class CreateRoomRequest : BaseRequest
    {
        public CreateRoomRequest(RoomSettings settings, bool autoJoin = false, Room roomToLeave = null) : base("create")
        {
            // GroupId and MaxSpectators from the settings are not sent, unlike SmartFox's
            // CreateRoomRequest, which passes them to the server.
            if (string.IsNullOrEmpty(settings?.Name)) throw new SFSValidationError("CreateRoomRequest: missing room name");
            Data.PutUtfString("n", settings.Name);
            Data.PutBool("gm", settings.IsGame);
            Data.PutInt("mu", settings.MaxUsers);
            Data.PutSFSObject("v", EncodeVars(settings.Variables));
            Data.PutBool("aj", autoJoin);
            Data.PutInt("l", roomToLeave?.Id ?? -1);
        }
    }

    public class ExtensionRequest : BaseRequest
    {
        public ExtensionRequest(string extCmd, ISFSObject parameters = null) : base("ext")
        {
            Data.PutUtfString("cmd", extCmd);
            Data.PutSFSObject("p", parameters ?? new SFSObject());
        }
    }

    public class SetRoomVariablesRequest : BaseRequest
    {
        private readonly Room room;

        public SetRoomVariablesRequest(ICollection<RoomVariable> roomVariables, Room room = null) : base("setRoomVars")
        {
            Data.PutSFSObject("v", EncodeVars(roomVariables));
            this.room = room;
        }

        internal override void Prepare(SmartFox sfs)
        {
            Data.PutInt("r", RoomId(room, sfs));
        }
    }

    public class SetUserVariablesRequest : BaseRequest
    {
        public SetUserVariablesRequest(ICollection<UserVariable> userVariables) : base("setUserVars")
        {
            Data.PutSFSObject("v", EncodeVars(userVariables));
        }
    }

    public class ObjectMessageRequest : BaseRequest
    {
        private readonly Room room;

        public ObjectMessageRequest(ISFSObject obj, Room targetRoom, ICollection<User> recipients) : base("objMsg")
        {
            Data.PutSFSObject("m", obj);
            Data.PutIntArray("u", recipients.Where(u => u != null).Select(u => u.Id).ToArray());
            room = targetRoom;
        }

        internal override void Prepare(SmartFox sfs)
        {
            Data.PutInt("r", RoomId(room, sfs));
        }
    }
}
