/*
 * Keeps the BmobUnity component in a static field and, on start, loads server data at most once
 * per day number.
 */
using cn.bmob.api;
using UnityEngine;

/// <summary>
/// 开场：持有 Bmob 实体，每天第一次启动时读取服务器配置（HeroServerData）
/// </summary>
public class PlayVideo : MonoBehaviour
{
    public static BmobUnity bMobUnity;
    //上次读取服务器配置的日期，-1 则下次启动强制读取
    public static string LoadDataDayKey = "LoadServerDataDay";

    void Start()
    {
        bMobUnity = GetComponent<BmobUnity>();
        int today = (int)GameSetting.GetDay();
        if (PlayerPrefs.GetInt(LoadDataDayKey) != today)
        {
            // The day is saved before the load is called, so a failed load is not retried until
            // the day number changes.
            PlayerPrefs.SetInt(LoadDataDayKey, today);
            HeroServerData.LoadServerData(bMobUnity, "f0e833aae4");
        }
    }
}
