using cn.bmob.io;
using System.Collections.Generic;
using UnityEngine;
using cn.bmob.api;
using cn.bmob.response;
using cn.bmob.exception;
public class HeroServerData : BmobTable
{
    static string SERVERTABLENAME = "HeroServerData";

    public static string MARKETBUYDATAKEY = "MarketPayDataKey";
	public static string MARKETBUYCOST = "MarketBuyCost";

    public List<string> payInfoList;
    public List<string> otherInfoList;

    public override void readFields(BmobInput input)
    {
        base.readFields(input);

        this.payInfoList = input.getList<string>("payInfoList");
        this.otherInfoList = input.getList<string>("otherInfoList");
    }

    public override void write(BmobOutput output, bool all)
    {
        base.write(output, all);
        output.Put<string>("payInfoList", this.payInfoList);
        output.Put<string>("otherInfoList", this.otherInfoList);
    }

    public static void SendHeroServerData(BmobUnity p_Bmob, string p_ObjectID, bool p_IsUpdate = true)
    {
        if (p_Bmob == null)
        {
            Debug.LogError("bmob为空");
            return;
        }

        HeroServerData server = new HeroServerData();
        server.otherInfoList = new List<string>();
        server.otherInfoList.Add("loadServerEveryDay#");
        server.otherInfoList.Add("1$");
        server.otherInfoList.Add("serverSaveDataState!");
        server.otherInfoList.Add("open@");
        server.otherInfoList.Add("SystemHelpButtonCooldown#");
        server.otherInfoList.Add("3600$");
        server.otherInfoList.Add("MaxLoadDataPhoneCount#");
        server.otherInfoList.Add("5$");
        server.otherInfoList.Add("CanErrorPassWordCount#");
        server.otherInfoList.Add("5$");
        server.otherInfoList.Add("saveSystemCoolDown#");
        server.otherInfoList.Add("3600$");
        server.otherInfoList.Add("ShowCommon3WaitTime#");
        server.otherInfoList.Add("15$");
        server.otherInfoList.Add("testValue#");
        server.otherInfoList.Add("1$");
        server.otherInfoList.Add("bounsValue#");
        server.otherInfoList.Add("2$");
        server.otherInfoList.Add("vValue#");
        server.otherInfoList.Add("15$");
        server.otherInfoList.Add("adMode#");
        server.otherInfoList.Add("4$");
        server.otherInfoList.Add("dValue#");
        server.otherInfoList.Add("1$");

        server.otherInfoList.Add("IOStestValue#");
        server.otherInfoList.Add("1$");
        server.otherInfoList.Add("IOSbounsValue#");
        server.otherInfoList.Add("3$");
        server.otherInfoList.Add("IOSvValue#");
        server.otherInfoList.Add("15$");
        server.otherInfoList.Add("IOSadMode#");
        server.otherInfoList.Add("0$");
        server.otherInfoList.Add("IOSdValue#");
        server.otherInfoList.Add("1$");
        server.otherInfoList.Add("IOSResetScreenTime#");
        server.otherInfoList.Add("2$");
        server.otherInfoList.Add("HideSaveAndroid#");
        server.otherInfoList.Add("0$");
        server.otherInfoList.Add("HideSaveIOS#");
        server.otherInfoList.Add("1$");
        server.otherInfoList.Add("HeroAdMode#");
        server.otherInfoList.Add("1$");
        server.otherInfoList.Add("UCAdMode#");
        server.otherInfoList.Add("1$");
        server.otherInfoList.Add("MarketFestival#");
        server.otherInfoList.Add("1$");

        if (p_IsUpdate)
        {
            p_Bmob.Update(SERVERTABLENAME, p_ObjectID, server, (UpdateCallbackData resp, BmobException exception) =>
            {
                if (exception != null)
                {
                    Debug.LogError("保存失败, 失败原因为： " + exception.Message);
                    return;
                }

                Debug.LogError("更新服务器数据成功, @" + resp.updatedAt);
            });
        }
        else
        {
            p_Bmob.Create(SERVERTABLENAME, server, (CreateCallbackData resp, BmobException exception) =>
            {
                if (exception != null)
                {
                    Debug.LogError("保存失败, 失败原因为： " + exception.Message);
                    return;
                }

                Debug.LogError("保存服务器数据成功, @" + resp.objectId);
            });
        }
    }


    public static void LoadServerData(BmobUnity p_Bmob, string p_DataID)
    {
        if (p_Bmob == null)
        {
            Debug.LogError("bmob为空");
            return;
        }

        p_Bmob.Get<HeroServerData>(SERVERTABLENAME, p_DataID, (HeroServerData resp, BmobException exception) =>
        {
            if (exception != null)
            {
                Debug.LogError("查询失败, 失败原因为： " + exception.Message);
                return;
            }

            HeroServerData newHeroData = resp;
            GetHeroServerData(newHeroData);
        });
    }

    public static void GetHeroServerData(HeroServerData p_HeroData)
    {
        if (p_HeroData == null)
        {
            Debug.LogError("存档为空");
            return;
        }
        bool LogOpen = false;
        //首先遍历ServerInfo的otherInfoList，解析各项信息
        for (int i = 0; i < p_HeroData.otherInfoList.Count; i++)
        {
            if (HeroBmobeData.PlayerDataParser(p_HeroData.otherInfoList[i], '!', true).Length > 0)
            {
                if(LogOpen)
				{
					Debug.LogError("stringK: " + HeroBmobeData.PlayerDataParser(p_HeroData.otherInfoList[i], '!', true));
					Debug.LogError("stringV: " + HeroBmobeData.PlayerDataParser(p_HeroData.otherInfoList[i + 1], '@', true));
				}
              
                PlayerPrefs.SetString(HeroBmobeData.PlayerDataParser(p_HeroData.otherInfoList[i], '!', true), HeroBmobeData.PlayerDataParser(p_HeroData.otherInfoList[i + 1], '@', true));

            }
            else if (HeroBmobeData.PlayerDataParser(p_HeroData.otherInfoList[i], '#', true).Length > 0)
            {
                if (LogOpen)
                {
                    Debug.LogError("intK: " + HeroBmobeData.PlayerDataParser(p_HeroData.otherInfoList[i], '#', true));
                    Debug.LogError("intV: " + HeroBmobeData.PlayerDataParser(p_HeroData.otherInfoList[i + 1], '$', true));
                }
             
                SystemManager.ServerSaveIntData(HeroBmobeData.PlayerDataParser(p_HeroData.otherInfoList[i], '#', true),
                              HeroBmobeData.PlayerDataParser(p_HeroData.otherInfoList[i + 1], '$', true));

            }
            else if (HeroBmobeData.PlayerDataParser(p_HeroData.otherInfoList[i], '%', true).Length > 0)
            {
                if (LogOpen)
                {
                    Debug.LogError("floatK: " + HeroBmobeData.PlayerDataParser(p_HeroData.otherInfoList[i], '%', true));
                    Debug.LogError("floatV: " + HeroBmobeData.PlayerDataParser(p_HeroData.otherInfoList[i + 1], '^', true));
                }
               

                SystemManager.ServerSaveFloatData(HeroBmobeData.PlayerDataParser(p_HeroData.otherInfoList[i], '%', true),
                                    HeroBmobeData.PlayerDataParser(p_HeroData.otherInfoList[i + 1], '^', true));

            }
        }

        //将ServerInfo的一些信息保存和读取到Manager中
		LoadSaveDataServerInfo();
        // Market Add Buy Data, 之后至存档前，Market生成的数据都是本地存档需要记录的，不是服务器存档需要记录的
		PlayerPrefs.SetInt(MARKETBUYCOST, 0);
        int needAddCount = 0;
        string dataKey = string.Empty;
        if (p_HeroData.payInfoList != null)
        {
            for (int i = 0; i < p_HeroData.payInfoList.Count; i++)
            {
                foreach(EnumType.MarketID it in System.Enum.GetValues(typeof(EnumType.MarketID)))
				{
					if (it == EnumType.MarketID.CaiLiao1)
					{
						break;
					}
                    needAddCount = 0;
                    dataKey = HeroBmobeData.PlayerDataParser(p_HeroData.payInfoList[i], '#', true);
                    if (dataKey.Length > 0 && dataKey.Equals(MARKETBUYDATAKEY + it.ToString()))
                    {
                        try
                        {
                            needAddCount = int.Parse(HeroBmobeData.PlayerDataParser(p_HeroData.payInfoList[i + 1], '$', true)) + PlayerPrefs.GetInt(MARKETBUYDATAKEY + it.ToString());
                        }
                        catch (System.Exception)
                        {
                            Debug.LogError(" 存档转换INT出错:" + dataKey);
                        }
                        AddPayDataCount(it, needAddCount);
                        break;
                    }
                }



            }
        }

        p_HeroData.payInfoList = new List<string>();
		foreach(EnumType.MarketID it in System.Enum.GetValues(typeof(EnumType.MarketID)))
		{
            if (PlayerPrefs.GetInt(MARKETBUYDATAKEY + it.ToString()) != 0)
            {
                Debug.LogError(it + " 总共:" + PlayerPrefs.GetInt(MARKETBUYDATAKEY + it.ToString()));
            }
            p_HeroData.payInfoList.Add(MARKETBUYDATAKEY + it.ToString() + "#");
			p_HeroData.payInfoList.Add(PlayerPrefs.GetInt(MARKETBUYDATAKEY + it.ToString()) + "$");
			PlayerPrefs.SetInt(MARKETBUYDATAKEY + it.ToString(), 0);
		}
        p_HeroData.payInfoList.Add(MARKETBUYCOST+ "#");
        p_HeroData.payInfoList.Add(PlayerPrefs.GetInt(MARKETBUYCOST) + "$");
#if UNITY_EDITOR || UNITY_ANDROID || UNITY_IOS
        BmobUnity bmobUnity = null;
        if (PlayVideo.bMobUnity != null)
        {
            bmobUnity = PlayVideo.bMobUnity;
        }
        else if (GameManager.bMobUnity != null)
        {
            bmobUnity = GameManager.bMobUnity;
        }
        else
        {
            Debug.LogError("没有可用的BMOB实体");
            return;
        }

        bmobUnity.Update(SERVERTABLENAME, "f0e833aae4", p_HeroData, (UpdateCallbackData resp, BmobException exception) =>
        {
            if (exception != null)
            {
                Debug.LogError("保存失败, 失败原因为： " + exception.Message);
                return;
            }

            Debug.LogError("更新支付数据成功, @" + resp.updatedAt);
        });
        Debug.LogError("读档成功");
#endif
    }

    public static void LoadSaveDataServerInfo()
    { 

        if (PlayerPrefs.GetInt("testValue") != 0)
        {
            if(PlayerPrefs.GetInt("loadServerEveryDay") == 1)
            {
                PlayerPrefs.SetInt(PlayVideo.LoadDataDayKey, -1);
            }
           
            AppStore.specialParam1 = PlayerPrefs.GetInt("testValue");
            AppStore.specialParam2 = PlayerPrefs.GetInt("bounsValue");
            AppStore.specialParam3 = PlayerPrefs.GetInt("vValue");
            AppStore.specialParam4 = PlayerPrefs.GetInt("adMode");
            AppStore.specialParam5 = PlayerPrefs.GetInt("dValue");
            SystemManager.helpTime = PlayerPrefs.GetInt("SystemHelpButtonCooldown");
            SavePanelManager.MaxLoadDataPhoneCount = PlayerPrefs.GetInt("MaxLoadDataPhoneCount");
            SavePanelManager.CanErrorPassWordCount = PlayerPrefs.GetInt("CanErrorPassWordCount");
            SavePanelManager.saveSystemCoolDown = PlayerPrefs.GetInt("saveSystemCoolDown");
            SavePanelManager.ShowCommon3WaitTime = PlayerPrefs.GetInt("ShowCommon3WaitTime");
            AdManager.HeroAdMode = PlayerPrefs.GetInt("HeroAdMode");
            AdManager.UCAdMode = PlayerPrefs.GetInt("UCAdMode");

           


        }

    }
    public static void AddPayDataCount(EnumType.MarketID p_PayID, int p_AddCount = 1)
    {
        if (p_AddCount <= 0)
            return;
        int curPayCount = PlayerPrefs.GetInt(MARKETBUYDATAKEY + p_PayID.ToString());
        PlayerPrefs.SetInt((MARKETBUYDATAKEY + p_PayID.ToString()), curPayCount + p_AddCount);
        AddPayCost(p_PayID, p_AddCount);
    }

    public static void AddPayCost(EnumType.MarketID p_PayID, int p_AddCount = 1)
    {
        if (p_AddCount <= 0)
            return;
        int curPayCount = PlayerPrefs.GetInt(MARKETBUYCOST);
		MarketDef def = MarketConfig.GetDefinition((int)p_PayID);
        PlayerPrefs.SetInt((MARKETBUYCOST), curPayCount + def.buyCost * p_AddCount);
    }
}
