using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// This script is used to handle individual montage team circle
/// It is used to keep track of the players in the team, their position
/// and to update the position of the montage team circle.
/// </summary>
public class MTC : MonoBehaviour
{
    /// <summary>
    /// Keep track of the number of players in the team
    /// </summary>
    int PlayerCount = 1;

    #region Player Id's
    /// <summary>
    /// Id of the pointman
    /// </summary>
    public int Pointman;

    /// <summary>
    /// Id of the left player
    /// </summary>
    public int Leftman;

    /// <summary>
    /// Id of the right player
    /// </summary>
    int Rightman;

    /// <summary>
    /// Id of the rear player
    /// </summary>
    public int Rearman;

    /// <summary>
    /// Id of the back left player
    /// </summary>
    int BackLeftman;

    /// <summary>
    /// Id of the backright player
    /// </summary>
    int BackRightman;
    #endregion

    #region Player Positions
    /// <summary>
    /// Holds the position of the lef player
    /// </summary>
    public Transform Left;

    /// <summary>
    /// Holds the position of the right player
    /// </summary>
    public Transform Right;

    /// <summary>
    /// Holds the position of the rear player
    /// </summary>
    public Transform Rear;

    /// <summary>
    /// Holds the position of the back left player
    /// </summary>
    public Transform BackLeft;

    /// <summary>
    /// Holds the position of the back right player
    /// </summary>
    public Transform BackRight;
    #endregion

    List<Vector3> PointPos = new List<Vector3>();
    List<Vector3> LockedPointPos = new List<Vector3>();
    bool addpos = false;
    Vector3 previouspos;

    /// <summary>
    /// Used to create an invisible offset to stabilize the position of the montage team circle
    /// </summary>
    Vector3 moveup;

    /// <summary>
    /// This function is called when the the scene loads
    /// A check is run to determine whether the player is the the pointman.
    /// When the player is the pointman the script just updates the position of the montage team
    /// circle to the pointmans position.
    /// </summary>
    void Start()
    {
        moveup = Vector3.up * 0.1f;
        // A local pointman follows its own player; anyone else follows the pointman's Player
        // object from Global.Players.
        if (Pointman == Global.PlayerId)
        {
            Debug.Log("You are point");
            transform.position = Global.MyPlayer.transform.position;
        }
        else
        {
            Player p = GetPlayerById(Pointman);
            try
            {
                // When no player with the pointman id is found, p is null and this throws, so the
                // circle destroys itself.
                transform.position = p.transform.position;
                previouspos = transform.position;
            }
            catch
            {
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// This function is called once every frame within the scene. 
    /// A check is run to determine whether the player is the pointman. 
    /// When the check passes the script updates the montage team circle position
    /// to the position of the pointman.
    /// When the check fails the script updates the montage team circle position
    /// to the position of the pointman.
    /// The position of the pointman is stored to draw a trail for the montage team circle 
    /// </summary>
    void Update()
    {
        if (Pointman == Global.PlayerId)
        {
            transform.position = Global.MyPlayer.transform.position;

        }
        else
        {
            Player p = GetPlayerById(Pointman);
            try
            {
                // A trail point is recorded only after the circle has moved at least 0.1 units
                // since the last recorded point; the check uses last frame's position, so the
                // point is stored one frame late.
                if (Vector3.Distance(previouspos, transform.position) >= 0.1)
                {
                    addpos = true;
                    previouspos = transform.position;
                }
                // Moves the circle to the pointman after the distance check, so the newly added
                // trail point is this new position.
                transform.position = p.transform.position;
            }
            catch
            {
                Destroy(gameObject);
            }
        }
        if (addpos)
        {
            //Record the pointman's position for the trail
            PointPos.Add(transform.position);
            addpos = false;
        }
        // Keeps only the newest 30 trail points; since one is added per frame at most, one removal
        // is enough.
        if (PointPos.Count > 30)
        {
            PointPos.RemoveAt(0);
        }
    }
    /// <summary>
    /// Creates a montage team with a pointman and rear
    /// </summary>
    /// <param name="point">Id of the player who is the pointman</param>
    /// <param name="rear">Id of the player who is the rear</param>
    public void CreateGroup(int point, int rear)
    {
        Pointman = point;
        AddMember(rear);
    }
    /// <summary>
    /// Adds new player to the montage team
    /// </summary>
    /// <param name="p"> Id of the new player</param>
    public void AddMember(int p)
    {
        // Slots move according to the team size: at 2 the newcomer is rear; at 3 the old rear
        // moves to back-left and the newcomer to back-right; at 4 those two move to left and right
        // and the newcomer becomes rear. Above 4 no slot is assigned.
        PlayerCount++;
        if (PlayerCount == 2)
        {
            Rearman = p;
        }
        if (PlayerCount == 3)
        {
            BackLeftman = Rearman;
            Rearman = 0;
            BackRightman = p;
        }
        if (PlayerCount == 4)
        {
            Rearman = p;
            Leftman = BackLeftman;
            Rightman = BackRightman;
            BackRightman = 0;
            BackLeftman = 0;
        }
    }
    /// <summary>
    /// Removes the player from the montage team
    /// </summary>
    /// <param name="p">Id of the player to be removed from the montage team</param>
    public void RemoveMember(int p)
    {
        // The count drops even when p is not a member. Destroy happens at the end of the frame, so
        // the slot clearing below still runs.
        PlayerCount--;
        if (p == Pointman)
        {
            Destroy(gameObject);
        }

        if (p == Leftman)
        {
            Leftman = 0;
        }
        if (p == Rightman)
        {
            Rightman = 0;
        }
        if (p == Rearman)
        {
            Rearman = 0;
        }
        if (p == BackLeftman)
        {
            BackLeftman = 0;
        }
        if (p == BackRightman)
        {
            BackRightman = 0;
        }

        // A team needs at least two players; the pointman's initial count of 1 is included.
        if (PlayerCount < 2)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// This methid checks if the Id passed in matches one of the IDs stored in the montage team array
    /// </summary>
    /// <param name="p">The Id to be passed in and matched from the montage team array</param>
    /// <returns>A bool value on whether the Id matches an existing player</returns>
    public bool CheckMembers(int p)
    {
        bool known = false;
        // Empty slots hold 0, so an id of 0 is always reported as a member.
        if (p == Pointman || p == Leftman || p == Rightman || p == Rearman || p == BackLeftman || p == BackRightman)
        {
            known = true;
        }
        return known;
    }
    /// <summary>
    /// Checks the the positions of team members
    /// </summary>
    /// <param name="p">Id of team member</param>
    /// <returns>Position of a team members</returns>
    public Vector3 CheckPosition(int p)
    {
        // Later matches overwrite earlier ones; an id that matches no slot returns the origin plus
        // the offset.
        Vector3 position = Vector3.zero;
        if (p == Leftman)
        {
            position = Left.transform.position;
        }
        if (p == Rightman)
        {
            position = Right.transform.position;
        }
        if (p == Rearman)
        {
            position = Rear.transform.position;
        }
        if (p == BackLeftman)
        {
            position = BackLeft.transform.position;
        }
        if (p == BackRightman)
        {
            position = BackRight.transform.position;
        }

        // Lifts the position by 0.1 units on Y.
        return position + moveup;
    }


    public Vector3 FixPosition(int pos)
    {
        if (pos == 0)
        {
            // Index 0 takes a snapshot reference of the trail for the following indices; this is
            // the same list object, not a copy.
            LockedPointPos = PointPos;
        }
        // Throws when pos is outside the stored trail, which holds at most 30 points.
        return LockedPointPos[pos] + moveup;
    }
    /// <summary>
    /// Finds the player with the given id
    /// </summary>
    /// <param name="id">Id of the player</param>
    /// <returns>The matching player, or null when none is found</returns>
    private Player GetPlayerById(int id)
    {
        int ind = 0;
        int indlen = Global.Players.Count;
        Player outp = null;

        for (ind = 0; ind < indlen; ind++)
        {
            Player opp = Global.Players[ind];
            if (opp.Id == id)
            {
                outp = opp;
                break;
            }
        }
        return outp;
    }
}
