/*
 * Shows a rewarded video from one of three SDKs, or reports it not ready, and shows or hides the
 * banner through the Android activity. The mode comes from the server value for the platform and
 * is overridden by a positive adTestMode. Music is muted before any SDK is shown.
 */
using Together;
using UnityEngine;

/// <summary>
/// 广告：按广告类型（GameManager.adType）与平台（GameManager.platformType）选择广告SDK播放视频广告、显示横幅广告。
/// 视频看完后由 AndroidMessageListener（Yomob、OneWay）或 AppStore（AppLovin、UC）回到 AppStore.VideoAdSuccess 发放奖励
/// </summary>
public class AdManager
{
    //服务器下发的广告模式：1 Yomob 2 OneWay 3 AppLovin，其他为三家轮流播放
    public static int HeroAdMode = 0;
    public static int UCAdMode = 0;
    //播放广告前的背景音乐音量，广告结束后由 AndroidMessageListener.ResetBGM 恢复
    public static float bgmVolume = -1;

    const string YOMOB_VIDEO_SCENE_ID = "YOUR_YOMOB_VIDEO_SCENE_ID";

    public static void ShowVideoAd()
    {
        GameManager gameManager = GameSetting.gameManager;
        AndroidMessageListener listener = GameSetting.uiManager.androidAdListener;
        if (gameManager.adType == AdType.HuaWei)
        {
            AppStore.VideoAdNotReady();
            return;
        }
        if (gameManager.adType == AdType.BAIDU)
        {
            //渠道自己的视频广告，结果由渠道回调
            CallMainActivity("ShowVideoAd");
            return;
        }
        int mode = gameManager.platformType == PlatformType.UC ? UCAdMode : HeroAdMode;
        if (listener != null && listener.adTestMode > 0)
        {
            mode = listener.adTestMode;
        }
        AppStore.CheckAdPlayState();
        // && binds tighter than ||, so each branch runs when the mode names that SDK, or when the
        // mode is outside 1..3 and that SDK's play flag is still false, and only if the SDK
        // reports an ad ready. Example: mode 0 with yomobIsPlay true and OneWay ready falls
        // through to OneWay.
        if ((mode == 1 || (mode < 1 || mode > 3) && !AppStore.yomobIsPlay) && TGSDK.CouldShowAd(YOMOB_VIDEO_SCENE_ID))
        {
            AppStore.yomobIsPlay = true;
            MuteBGM();
            TGSDK.ShowAd(YOMOB_VIDEO_SCENE_ID);
        }
        else if ((mode == 2 || (mode < 1 || mode > 3) && !AppStore.onewayIsPlay) && OneWaySDK.IsReady())
        {
            AppStore.onewayIsPlay = true;
            MuteBGM();
            OneWaySDK.show();
        }
        else if ((mode == 3 || (mode < 1 || mode > 3) && !AppStore.applovinIsPlay) && AppLovin.IsIncentInterstitialReady())
        {
            AppStore.applovinIsPlay = true;
            MuteBGM();
            AppLovin.ShowRewardedInterstitial();
        }
        else
        {
            AppStore.VideoAdNotReady();
        }
    }

    public static void PreloadVideoAd()
    {
        AppLovin.LoadRewardedInterstitial();
    }

    /// <summary>
    /// 显示/隐藏横幅广告（买了去广告的不显示）
    /// </summary>
    public static void ShowBannerAd(bool p_State)
    {
        // Hiding always goes through; showing is skipped after a no-ads purchase or when
        // GetCanPlayAd is false.
        if (p_State && (PlayerPrefs.GetInt("buyNoAD") == 1 || !GameManager.GetCanPlayAd()))
        {
            return;
        }
        CallMainActivity("ShowBanner", p_State);
    }

    static void MuteBGM()
    {
        // Only the first mute records the volume, so a second ad before the reset cannot store 0
        // as the volume to restore.
        if (bgmVolume < 0)
        {
            bgmVolume = GameSetting.gameManager.soundManager.musicVolume;
        }
        GameSetting.gameManager.soundManager.ChangeBgmVolume(0, false);
    }

    public static void CallMainActivity(string p_Method, params object[] p_Args)
    {
        AndroidMessageListener listener = GameSetting.uiManager.androidAdListener;
        // Without the activity object, which AndroidMessageListener.Init sets, the call is dropped
        // silently.
        if (listener == null || listener.jo == null)
        {
            return;
        }
        listener.jo.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            listener.jo.Call(p_Method, p_Args);
        }));
    }
}
