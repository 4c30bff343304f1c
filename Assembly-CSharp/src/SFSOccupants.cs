/*
 * Keeps a seat list inside an SFSObject: an int capacity under KEY_MAX and an int array of
 * occupant IDs under KEY_OCCUPANTS. Each query rebuilds a List from the stored array through
 * list(), and changes are written back through PutOccupants.
 */
using System;
using System.Collections.Generic;
using Object = System.Object;
using Sfs2X.Entities.Data;

public class SFSOccupants : SFSObject, ISFSOccupants
{
    public SFSOccupants(int max)
    {
        PutInt(KEY_MAX, max);
        PutIntArray(KEY_OCCUPANTS, new int[0]);
    }

    public SFSOccupants(ISFSObject occupants)
    {
        PutInt(KEY_MAX, occupants.GetInt(KEY_MAX));
        PutIntArray(KEY_OCCUPANTS, occupants.GetIntArray(KEY_OCCUPANTS));
    }

    public Boolean containsOccupant(int occ)
    {
        return !(getOccupantPosition(occ) == -1);
    }

    public Boolean addOccupant(int occ)
    {
        return true;
    }

    public Boolean removeOccupant(int occ)
    {
        return true;
    }

    public int getEmptySeats()
    {
        // Can go negative if more IDs are stored than the maximum allows.
        return GetInt(KEY_MAX) - getFilledSeats();
    }

    public int getFilledSeats()
    {
        return list().Count;
    }

    public ISFSOccupants getOccupants()
    {
        return this;
    }

    /// <summary>
    /// Returns 0 for any position past the end, so this cannot be told apart from a real occupant
    /// ID of 0. A negative position throws from the list indexer.
    /// </summary>
    public int getOccupantAt(int position)
    {
        int occ = 0;
        if (list().Count > position)
        {
            occ = list()[position];
        }
        return occ;
    }

    /// <summary>
    /// Removal walks from the back so that stored indexes still match occ. Containment checks read
    /// the stored array, not occ. Example: stored [3,5,7] with new [5,9] drops 7 and 3, giving [5],
    /// then appends 9, giving [5,9].
    /// </summary>
    public void updateOccupants(ISFSOccupants newSfsOccupants)
    {
        List<int> occ = list();
        for (int i = getFilledSeats() - 1; i >= 0; i--)
        {
            if (!newSfsOccupants.containsOccupant(getOccupantAt(i)))
            {
                occ.RemoveAt(i);
            }
        }

        for (int i = 0; i < newSfsOccupants.list().Count; i++)
        {
            if (!containsOccupant(newSfsOccupants.getOccupantAt(i)))
            {
                occ.Add(newSfsOccupants.getOccupantAt(i));
            }
        }
        PutOccupants(occ);
    }

    private int getOccupantPosition(int occ)
    {
        return list().IndexOf(occ);
    }

    /// <summary>
    /// Returns a fresh copy on every call, so editing it changes nothing until PutOccupants runs.
    /// It is empty when the stored value is null.
    /// </summary>
    public List<int> list()
    {
        List<int> ints = new List<int>();
        if (!IsNull(KEY_OCCUPANTS))
        {
            ints = new List<int>(GetIntArray(KEY_OCCUPANTS));
        }
        return ints;
    }

    private void PutOccupants(List<int> occ)
    {
        PutIntArray(KEY_OCCUPANTS, occ.ToArray());
    }

    public int getMaxSeats()
    {
        return GetInt(KEY_MAX);
    }


    private static readonly string KEY_MAX = "m";    // Max
    private static readonly string KEY_OCCUPANTS = "o";    // Occupants

}
