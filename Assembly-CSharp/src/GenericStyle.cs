/*
 * A loadable style object that shows one of several child variants at a time and reports its ID,
 * type and orientation to the slot holding it. Slots call ChangeOption to switch variants and
 * DestroySelf when they replace it.
 */
using System.Collections.Generic;
using UnityEngine;

public class GenericStyle : MonoBehaviour, IStyle
{
    [SerializeField]
    private List<GameObject> options;
    [SerializeField]
    private string objectID;
    [SerializeField]
    private AssetObjectTypes.ObjectTypes objectType;
    [SerializeField]
    private AssetObjectTypes.Orientations orientation;

    /// <summary>
    /// This is always 0, and Awake copies it into currentOption, so a fresh instance records option
    /// 0 without touching the children's active states.
    /// </summary>
    private int defaultOption = 0;
    private int currentOption;

    public AssetObjectTypes.ObjectTypes ObjectType
    {
        get
        {
            return objectType;
        }
    }

    public AssetObjectTypes.Orientations Orientation
    {
        get
        {
            return orientation;
        }
    }

    public string ObjectID
    {
        get
        {
            return objectID;
        }
        set
        {
            objectID = value;
        }
    }

    public int DefaultOption
    {
        get
        {
            return defaultOption;
        }
    }

    public int CurrentOption
    {
        get
        {
            return currentOption;
        }
        set
        {
            currentOption = value;
        }
    }

    public List<GameObject> Options
    {
        get
        {
            return options;
        }
    }

    private void Awake()
    {
        currentOption = defaultOption;
    }

    /// <summary>
    /// Returns early for an empty list, an index past the end, or the option already current;
    /// otherwise it activates only the child at the index and records it. With 3 options and option
    /// 0 current, ChangeOption(2) hides 0 and 1, shows 2 and stores 2, while ChangeOption(3) or
    /// ChangeOption(0) does nothing.
    /// </summary>
    public void ChangeOption(int option)
    {
        if (options == null || options.Count <= 0)
        {
            return;
        }

        if (option > options.Count - 1)
        {
            return;
        }

        if (currentOption == option)
        {
            return;
        }

        for (int i = 0; i < options.Count; i++)
        {
            if (i == option)
            {
                options[i].SetActive(true);
            }
            else
            {
                options[i].SetActive(false);
            }
        }

        CurrentOption = option;
    }

    public void DestroySelf()
    {
        Destroy(gameObject);
    }
}
