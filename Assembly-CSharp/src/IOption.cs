/*
 * An option that supplies the sprite used as its icon.
 */
using UnityEngine;

public interface IOption
{
    Sprite OptionIcon{get;}
}
