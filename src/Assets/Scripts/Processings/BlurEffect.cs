/*
 * Blur effect; SetIntensity writes _Intensity and disables the component at zero or below.
 */
using UnityEngine;

public class BlurEffect : BaseEffect
{
    public Material blurMaterial;

    public void Awake()
    {
        Init(blurMaterial);
    }

    public void SetIntensity(float intensity)
    {
        effectMat.SetFloat("_Intensity", intensity);
        enabled = intensity > 0f;
    }
}
