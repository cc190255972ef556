/*
 * Answers whether a trophy id was already unlocked at load, from a set that the constructor
 * creates empty, so with the code here every id gives false.
 */
using System;
using System.Collections.Generic;

public class PS4Trophies
{
    private HashSet<int> unlockedAtLoad;

    public PS4Trophies(bool preload)
    {
        unlockedAtLoad = new HashSet<int>();
    }

    public void Init()
    {
        
    }

    public void Loop()
    {
    }

    public void UnlockTrophy(int trophyId)
    {
        
    }

    public bool WasUnlockAtLoad(int trophyId)
    {
        return unlockedAtLoad.Contains(trophyId);
    }

    public void OnEnd()
    {

    }

}
