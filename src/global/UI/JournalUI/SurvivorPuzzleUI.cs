/*
 * Empty MonoBehaviour component, declaring nothing beyond its class.
 */
using UnityEngine;

public class SurvivorPuzzleUI : MonoBehaviour
{
}
