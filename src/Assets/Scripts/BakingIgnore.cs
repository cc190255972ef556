using UnityEngine;

// Host of the mods loading coroutine, left out of the lightmap baking
public class BakingIgnore : MonoBehaviour
{
}
