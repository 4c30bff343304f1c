/*
 * An empty class; its constructor takes no arguments and does nothing.
 */
using UnityEngine;

public class SFSRooms
{
    public SFSRooms() { }
}
