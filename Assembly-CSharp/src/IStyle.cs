/*
 * Style contract: a list of GameObject options with default and current indices, a way to switch
 * option, and self-destruction.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IStyle
{
    AssetObjectTypes.ObjectTypes ObjectType { get; }
    AssetObjectTypes.Orientations Orientation { get; }
    string ObjectID { get; }
    int DefaultOption { get; }
    int CurrentOption { get; set; }

    List<GameObject> Options { get; }
    void ChangeOption(int option);
    void DestroySelf();
}
