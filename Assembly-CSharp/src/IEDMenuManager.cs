/*
 * Rebuilds the IED list in the admin menu. SetOptions hides every option, then shows one option
 * per entry of the local player's IEDController list, in the same order. Each option is labelled
 * with a description when the IED's GameObject name is a key in AssetMenuManager's map.
 * OpenIEDDetails passes the button ID on unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IEDMenuManager : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> iedOptions = new List<GameObject>();
    [SerializeField]
    private GameObject iedDetailsMenuManager;
    [SerializeField]
    private IEDDetailsHandler iedDetailHandlerScript;
    
    public void SetOptions()
    {
        foreach (var iedItem in iedOptions)
        {
            iedItem.SetActive(false);
        }

        for (int i = 0; i < MyPlayer.main.iedController.IEDsInScene.Count; i++)
        {
            // Needs at least as many options as IEDs. A null entry still shows its option, with
            // the label left as it was.
            iedOptions[i].SetActive(true);
            var iedHandler = MyPlayer.main.iedController.IEDsInScene[i];

            if (iedHandler != null)
            {
                if (AssetMenuManager.Map_IEDSFSOBjectNameToDescription.ContainsKey(iedHandler.name))
                {
                    iedOptions[i].gameObject.GetComponentInChildren<Text>().text = AssetMenuManager.Map_IEDSFSOBjectNameToDescription[iedHandler.name];
                }
            }
        }
    }

    public void OpenIEDDetails(int _buttonID)
    {
        MyPlayer.main.adminMenuScript.OnViewIEDDetails();
        iedDetailHandlerScript.PopulateDetailPanel(_buttonID);
    }

}
