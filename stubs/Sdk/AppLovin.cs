// Stand-in for the AppLovin ad plugin (legacy Unity API). A rewarded ad is always ready; showing one ends at once and
// the plugin sends its listener object ("AppStore", where the game's onAppLovinEventReceived lives) "HIDDENREWARDED".
using UnityEngine;

public class AppLovin
{
    public static bool IsIncentInterstitialReady() { return true; }

    public static void LoadRewardedInterstitial() { }

    public static void ShowRewardedInterstitial()
    {
        GameObject listener = GameObject.Find("AppStore");
        if (listener != null) listener.SendMessage("onAppLovinEventReceived", "HIDDENREWARDED");
    }
}
