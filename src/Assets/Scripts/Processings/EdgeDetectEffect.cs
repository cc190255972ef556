/*
 * Edge-detect effect; setting a material reruns BaseEffect Init with it.
 */
using UnityEngine;

public class EdgeDetectEffect : BaseEffect
{
    public void SetEdgeDetectMaterial(Material edgeDetectMaterial)
    {
        Init(edgeDetectMaterial);
    }
}
