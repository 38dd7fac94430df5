// Stand-in for the OneWay video ad SDK. An ad is always ready; show() ends at once and reports it watched to the end
// through onAdFinish.
using System;

public class OneWaySDK
{
    public static Action onAdFinish;

    public static bool IsReady() { return true; }

    public static void show() { onAdFinish?.Invoke(); }
}
