/*
 * Exposes the sprite, set in the Inspector, that represents one style option.
 */
using UnityEngine;

public class StyleOption : MonoBehaviour, IOption
{
    [SerializeField]
    private Sprite optionIcon;

    public Sprite OptionIcon
    {
        get
        {
            return optionIcon;
        }
    }
}
