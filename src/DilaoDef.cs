/*
 * Holds one dungeon's settings from configuration together with its run-time counters and unlock
 * state, plus the helper records for stat bonuses and unlock conditions. newBounsItemCount doubles
 * the item reward when the PlayerPrefs entry "buyVIP" is non-zero. Each DilaoPropertyAdditionInfo
 * is either a stat bonus or an item bonus, depending on which Init overload set it.
 * DilaoUnlockInfo checks its progress and target id before storing them.
 */
using UnityEngine;
using System.Collections.Generic;


public class DilaoDef
{
    //地牢id
    public int id;

    //父地牢
    public int parentDilaoID;

    //难度难度值
    public int difficultyValue;

    //地牢名字
    public string name;
    public string showName;

    //地牢背景
    public string backSpriteName;

    //地牢描述
    public string message1;
    public string message2;

    public List<int> dropItemIDList;

    public string dropListKey;

    //通关时间
    public float completeNeedTime;
    public float completeDilaoNeedCount; //从0最高为100

    //通关奖励道具数量
    public int bounsItemCount;

    //通关奖励经验
    public int bounsEXP;

    //通关和失败计数
    public int completeCount;
    public int failureCount;

    //解锁状态
    public bool isUnlock;

    //解锁地牢列表
    public List<DilaoUnlockInfo> dilaoUnlockInfoList;

    //地牢属性加成列表
    public List<DilaoPropertyAdditionInfo> dilaopertyAddInfoList;

    ///随机地牢开放时间
    public int randomStartHour;
    /// <summary>
    /// Compared as an inclusive bound against the current in-game hour, together with
    /// randomStartHour.
    /// </summary>
    public int randomEndHour;

    //怪物表  现在没用了
    public List<string> monsterIDList;
    public List<string> bossIDList;

    //随机怪物区域
    public int monsterNumber;
    public int monsterLevel;

    //地牢类型
    public EnumType.DilaoType dilaoType;

    public int newBounsItemCount
    {
		get
		{
            // A missing key reads as 0, so no VIP entry means the normal count; with
            // bounsItemCount 3 and a VIP entry, the reward is 6.
            if (PlayerPrefs.GetInt("buyVIP") != 0)
            {
                return bounsItemCount * 2;
            }
            else
            {
                return bounsItemCount;
            }
		}
    }
}

public class DilaoPropertyAdditionInfo
{
    //道具加成
    public int additionItemID;

    //属性加成
    public string additionPropetryType;

    //加成数值
    public float additionRate;

    //加成类型 shuxing属性加成 item道具加成
    public string additionType;

    public void Init(string p_AdditionPropetryType, float p_AdditionRate)
    {
        // The type string tells readers which of additionPropetryType or additionItemID applies;
        // the other keeps its default.
        additionType = "shuxing";
        additionPropetryType = p_AdditionPropetryType;
        additionRate = p_AdditionRate;
    }

    public void Init(int p_AdditionItemID, float p_AdditionRate)
    {
        // Sets the item form; additionPropetryType stays unset.
        additionType = "item";
        additionItemID = p_AdditionItemID;
        additionRate = p_AdditionRate;
    }
}

public class DilaoUnlockInfo
{
    //解锁进度
    public int unlockCompleteCount;

    //解锁地牢
    public int unlockDilaoID;

    //解锁状态
    public bool isUnlock;

    public DilaoUnlockInfo(int p_UnlockProgress, int p_UnlockDilaoID)
    {
        // Progress must lie in 0..100 and the id must be positive; invalid input is logged, and
        // the fields keep their defaults of 0 and false.
        if (p_UnlockProgress < 0 || p_UnlockProgress > 100 || p_UnlockDilaoID <= 0)
        {
            Debug.LogError("地牢解锁信息初始化异常 进度" + p_UnlockProgress + " id" + p_UnlockDilaoID);
            return;
        }

        isUnlock = false;
        unlockCompleteCount = p_UnlockProgress;
        unlockDilaoID = p_UnlockDilaoID;
    }
}
