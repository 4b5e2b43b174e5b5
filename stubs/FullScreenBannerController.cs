// Stand-in for the ad SDK's full-screen banner: it shows no ad. The host says when a banner opens
// (the pause actions run) and when it closes (the unpause actions run).
using System;
using System.Collections.Generic;

public static class FullScreenBannerController
{
    private static readonly List<Action> pauseActions = new List<Action>();
    private static readonly List<Action> unpauseActions = new List<Action>();

    public static void AddPauseAction(Action action)
    {
        pauseActions.Add(action);
    }
    public static void AddUnpauseAction(Action action)
    {
        unpauseActions.Add(action);
    }
    public static void Open()
    {
        foreach (Action a in pauseActions)
            a();
    }
    public static void Close()
    {
        foreach (Action a in unpauseActions)
            a();
    }
}
