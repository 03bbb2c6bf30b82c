using UnityEngine;

namespace ProjZombie
{
    /// <summary>
    /// The decal effect on the main camera: the decal layer is drawn over decalBGColor with
    /// decalMaterials.
    /// </summary>
    public class Decal : MonoBehaviour
    {
        public Color decalBGColor;
        public Material[] decalMaterials;
        public int decalLayer;

        public void setDecalLayer(string layerName)
        {
            decalLayer = LayerMask.NameToLayer(layerName);
        }
    }
}
