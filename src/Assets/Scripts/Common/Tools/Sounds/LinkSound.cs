/*
 * Posts the link end event when the terminal at linkId has state 1; ids past the end are ignored.
 */
using UnityEngine;

public class LinkSound : MonoBehaviour
{
    public TerminalSolved[] terminals;

    public void PlayLinkSound(int linkId)
    {
        if (linkId < terminals.Length)
        {
            if (terminals[linkId].GetState() == 1)
            {
                SoundUtils.PostEvent("Play_end_godLink", gameObject);
            }
        }
    }
}
