// Stand-in for Unity's LayerMask: a 32-bit layer mask, plus the layer name table (the host may name more layers).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        private static readonly string[] s_LayerNames = CreateDefaultNames();

        private int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask = new LayerMask();
            mask.m_Mask = intVal;
            return mask;
        }

        // Layer index of the named layer, -1 when no layer has that name.
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            return Array.IndexOf(s_LayerNames, layerName);
        }

        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= s_LayerNames.Length)
            {
                return "";
            }
            return s_LayerNames[layer] ?? "";
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }

        // Host side: names a layer, as the project's tag manager would.
        public static void SetLayerName(int layer, string layerName)
        {
            s_LayerNames[layer] = layerName;
        }

        private static string[] CreateDefaultNames()
        {
            string[] names = new string[32];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            return names;
        }

        public override string ToString()
        {
            return m_Mask.ToString();
        }
    }
}
