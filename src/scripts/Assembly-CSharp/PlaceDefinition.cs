/*
 * Asset that names a scene; a place matches when its scene's name is equal to it.
 */
using UnityEngine;

public class PlaceDefinition : ScriptableObject
{
    public string sceneName;

    public int[] interactivesNbStates;

    public bool IsSamePlace(Place place)
    {
        return place.gameObject.scene.name.Equals(sceneName);
    }
}
