/*
 * Holds a panel reference and a description string, both set together by SetDescription for other
 * code to read.
 */
using UnityEngine;
using UnityEngine.UI;

public class DescriptionHandler: MonoBehaviour
{
    public UIPanelManager parentPanel;
    public string desc;

    public void SetDescription(UIPanelManager _parentPanel, string _desc)
    {
        parentPanel = _parentPanel;
        desc = _desc;
    }
}
