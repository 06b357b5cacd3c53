// Stand-in for the ad service: it shows no ad, and logs each request so that a run can see it.
using UnityEngine;

public class AdManager
{
    public static void showUnityAd()
    {
        Engine.Log("ad requested");
    }
}
