/*
 * Fetches the PNJ skin of the given type from the asset bundle controller.
 */
using UnityEngine;

public class PNJSkinLoader : MonoBehaviour
{
    public PNJSkin GetSkin(PNJSkinType type)
    {
        return AssetBundleController.GetInstance().GetSkin(type);
    }
}
