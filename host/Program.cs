using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        StandIn.RunFrame();
        return 0;
    }
}
