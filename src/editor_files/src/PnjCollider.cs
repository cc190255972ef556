/*
 * Lets a collider's GameObject point to its owning PNJ.
 */
using UnityEngine;

public class PnjCollider : MonoBehaviour
{
    public PNJ pnj;
}
