/*
 * Starts loading one asset bundle per character skin type as soon as it is created, all at once
 * and asynchronously. BundlesAreLoaded tells when every request is done, and only then should
 * GetSkin be used to pull a skin out of its bundle. Each skin is stored as an asset with the same
 * name as its bundle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkinAssetBundle
{
    private Dictionary<PNJSkinType, AssetBundleCreateRequest> skinBundles;

    public SkinAssetBundle(AssetBundleController assetBundleController)
    {
        skinBundles = new Dictionary<PNJSkinType, AssetBundleCreateRequest>();
        foreach(PNJSkinType skinType in Enum.GetValues(typeof(PNJSkinType)))
        {
            // Every value of PNJSkinType gets a request, so GetSkin finds an entry for any type.
            skinBundles[skinType] = assetBundleController.LoadAssetBundleAsync(GetBundleName(skinType));
        }
    }

    public bool BundlesAreLoaded()
    {
        foreach(AssetBundleCreateRequest skinBundle in skinBundles.Values)
        {
            // False as soon as one request is still running.
            if(!skinBundle.isDone)
            {
                return false;
            }
        }
        return true;
    }

    public PNJSkin GetSkin(PNJSkinType skinType)
    {
        // The asset and its bundle share the name built by GetBundleName.
        return skinBundles[skinType].assetBundle.LoadAsset<GameObject>(GetBundleName(skinType)).GetComponent<PNJSkin>();
    }

    private static string GetBundleName(PNJSkinType skinType)
    {
        // A type named FOO gives "skin_foo".
        return "skin_" + skinType.ToString().ToLower();
    }
}
