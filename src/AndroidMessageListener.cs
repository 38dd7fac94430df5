/*
 * Bridges the Android activity and the ad SDK callbacks. Init fetches the current activity and
 * registers callbacks that only set flags. update, which Unity does not call by itself, turns
 * those flags into a music reset and, for a finished video, the reward through
 * AppStore.appLogic.VideoAdSuccess.
 */
using Together;
using UnityEngine;

/// <summary>
/// 挂在 "AppStore" 物体上的安卓桥：持有当前 Activity（jo），接收广告SDK的回调。
/// 视频广告看完（Yomob、OneWay 回调，AppLovin 经 AppStore.onAppLovinEventReceived）都走 onClickInstlAd 发放奖励
/// </summary>
public class AndroidMessageListener : MonoBehaviour
{
    [HideInInspector]
    public AndroidJavaObject jo;
    //测试用：指定播放哪家广告（见 AdManager），0 为按服务器设置
    [HideInInspector]
    public int adTestMode = 0;
    [HideInInspector]
    public bool m_CanShowIosClickAd = true;

    //SDK回调不在主线程，记下后在 update 中处理
    bool m_VideoAdFinish = false;
    bool m_VideoAdClose = false;

    public void Init()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        }
        m_CanShowIosClickAd = true;
        AppStore.GetAppstore();
        TGSDK.AwardVideoCompletedCallback = (string p_SceneID) => { m_VideoAdFinish = true; };
        TGSDK.AdCloseCallback = (string p_SceneID) => { m_VideoAdClose = true; };
        OneWaySDK.onAdFinish = () => { m_VideoAdFinish = true; };
        AdManager.PreloadVideoAd();
    }

    public void update()
    {
        if (m_VideoAdFinish)
        {
            // A finish also clears a pending close, so a finish and a close in the same call
            // restore music and grant the reward once.
            m_VideoAdFinish = false;
            m_VideoAdClose = false;
            ResetBGM();
            onClickInstlAd();
        }
        else if (m_VideoAdClose)
        {
            m_VideoAdClose = false;
            ResetBGM();
        }
    }

    /// <summary>
    /// 广告看完：发放等待中的广告奖励（AppStore.VideoAdSuccessEvent）
    /// </summary>
    public void onClickInstlAd()
    {
        AppStore.GetAppstore();
        // When appLogic is still null after GetAppstore, nothing is granted.
        if (AppStore.appLogic != null)
        {
            AppStore.appLogic.VideoAdSuccess();
        }
    }

    /// <summary>
    /// 点击横幅广告与看完广告相同
    /// </summary>
    public void onBannerAdClick()
    {
        onClickInstlAd();
    }

    /// <summary>
    /// ios点广告：延时后弹出插屏广告，之后可再次触发
    /// </summary>
    public void onIosClickAd()
    {
        ShowInstalAD();
        m_CanShowIosClickAd = true;
    }

    public bool CheckCanShowInstlAd()
    {
        // Interstitials need the activity object, no no-ads purchase, and GetCanPlayAd true.
        return jo != null && PlayerPrefs.GetInt("buyNoAD") != 1 && GameManager.GetCanPlayAd();
    }

    public void ShowInstalAD()
    {
        if (!CheckCanShowInstlAd())
        {
            return;
        }
        AdManager.CallMainActivity("ShowInstlAd");
    }

    /// <summary>
    /// 广告结束后恢复背景音乐音量
    /// </summary>
    public static void ResetBGM()
    {
        // A negative bgmVolume means nothing was muted, so the current volume is left alone.
        // Otherwise the kept volume is multiplied by 100 for ChangeBgmVolume, and the marker goes
        // back to -1 for the next ad.
        if (AdManager.bgmVolume < 0 || GameSetting.gameManager == null)
        {
            return;
        }
        GameSetting.gameManager.soundManager.ChangeBgmVolume(AdManager.bgmVolume * 100f, false);
        AdManager.bgmVolume = -1;
    }
}
