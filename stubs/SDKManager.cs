// Stand-in for the ad SDK, which is not on these machines: a rewarded ad is "shown" by one printed
// line, then the reward callback runs as when the ad is watched to the end.
using System;

public class SDKManager
{
    public static readonly SDKManager Instance = new SDKManager();

    public void OnRewardShow(Action callback)
    {
        Console.WriteLine("rewarded ad shown");
        callback();
    }
}
