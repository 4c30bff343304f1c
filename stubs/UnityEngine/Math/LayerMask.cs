// Stand-in for the Unity math types of UnityEngine: LayerMask over a fixed layer table.
using System;

namespace UnityEngine
{
    [Serializable]
    public partial struct LayerMask
    {
        // Unity's builtin layers, then the names the scripts use in free user slots.
        static readonly string[] names =
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "Concrete", "Door", "Interactable", "AffectedByForce", null, null, null, null,
            null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null
        };

        int m_Mask;

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        public static int NameToLayer(string layerName) => layerName == null ? -1 : Array.IndexOf(names, layerName);

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
