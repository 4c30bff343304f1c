using System;
using Sfs2X.Entities.Data;
using Sfs2X.Entities;

/// <summary>
/// Contains all the SFS data to be passed in every message.
/// </summary>
public class PlayerInfo : SFSData, IComparable<PlayerInfo>
{
    /// <summary>
    /// Contains information about the SFS user.
    /// </summary>
    public User user;
    /// <summary>
    /// Contains information about the controled unit.
    /// </summary>
    public SFSUnit unit;
    /// <summary>
    /// Contains information about the player's location.
    /// </summary>
    public Location location;

    /// <summary>
    /// The references are stored as given; none of them is checked for null.
    /// </summary>
    public PlayerInfo(User _user, SFSUnit _unit, Location _loc)
    {
        user = _user;
        unit = _unit;
        location = _loc;
    }

    #region IComparable<PlayerInfo> Members

    /// <summary>
    /// Ordering comes only from unit, which must be non-null. A null other returns -1, so this
    /// instance sorts before it.
    /// </summary>
    public int CompareTo(PlayerInfo other)
    {
        if (other == null) return -1;
        return this.unit.CompareTo(other.unit);

    }

    #endregion


    /// <summary>
    /// Pairs a short name with a numeric id; neither value is validated.
    /// </summary>
    public class Location
    {
        public string Location_ShortName;
        public int LocationID;

        public Location(string location_ShortName, int locationID)
        {
            Location_ShortName = location_ShortName;
            LocationID = locationID;
        }
    }

}
