// Stand-in for the ad networks both ad SDKs talk to: unreachable here, so each request fails on the next frame.
using System;
using UnityEngine;

static class AdNetwork
{
    public const string Error = "Network Error";

    public static void Fail(Action failed)
    {
        Action once = null;
        once = () => { Engine.Ticked -= once; failed(); };
        Engine.Ticked += once;
    }
}
