/*
 * Object that checks for and reacts to being glanced at, holding its glance data.
 */
using UnityEngine;

public interface IGlanceable
{
    bool isGlanced { get; set;}
    GlanceableData data { get; set; }
    bool CheckGlance();
    void OnEnterGlance();
    void OnExitGlance();
    Transform GetAddonRoot();
}
