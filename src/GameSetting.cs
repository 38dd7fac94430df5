/*
 * Holds the game-wide settings and helpers, all in static fields and methods, so any code can read
 * them without an instance. Init sizes the screen from the NGUI UIRoot, and LoadCsv fills the
 * balance values from the first row of the CommonConfig table. The time helpers turn DateTime
 * ticks into whole seconds and add a web offset kept in GameManager or PlayerPrefs.
 * StartSpecialLogic and the interval-rate methods share PlayerPrefs keys: the first writes the
 * rates and bonuses, and the others read them back. The random-seed methods take the current
 * randomSeed off the numeric fields of the loaded configs and hero profiles, choose a new seed,
 * and add it back.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ゲーム全体で共有する設定値と計算ヘルパー
/// </summary>
public class GameSetting {

    //=================フィールド宣言===============

    public static UIRoot root;
    public static SenceManager senceManager;
    public static UIManager uiManager;
    /// <summary>
    /// Several methods read this reference. HeroProfileChangeRandom uses it without a null check,
    /// so it must be set before the seed methods run.
    /// </summary>
    public static GameManager gameManager;
    /// <summary>
    /// Set by Init in UIRoot units. The height becomes activeHeight rounded up, and the width is
    /// scaled by the same factor, so the screen's aspect ratio is kept.
    /// </summary>
    public static int screenWidth;
    public static int screenHeight;

    //CommonConfigから読み込む値
    public static float DifficultyBalance;
    public static float FailureRate;
    public static float NormalPassRate;
    public static List<string> UnlockItemFormularList;
    public static List<ItemInfo> InitAddItemList;
    public static List<string> UnlickHeroList;
    public static List<string> BanStringList;
    public static List<string> BanStringList2;
    /// <summary>
    /// LoadCsv fills these from columns 7 to 27. ReadFloat skips empty cells, so a field with an
    /// empty cell keeps its earlier value, which starts at 0.
    /// </summary>
    public static float MinHP;
    public static float BiliToHpRate;
    public static float YanzhiToHpRate;
    public static float MinAttack;
    public static float BiliToAtkRate;
    public static float ZhiliToAtkRate;
    public static float MinDefence;
    public static float YanzhiToDefRate;
    public static float MaxCD;
    public static float MinCD;
    public static float ZouweiToCD;
    public static float MinFlee;
    public static float ZouweiToFleeRate;
    public static float HaoyunToFleeRate;
    public static float MinCrit;
    public static float PiqiToCritRate;
    public static float HaoyunToCritRate;
    public static float DodgeM1;
    public static float DodgeRate;
    public static float CritM1;
    public static float CritRate;
    /// <summary>
    /// Maps a hero level to its column-6 value. Keys start at 2 and go up by one per entry.
    /// </summary>
    public static Dictionary<int, int> HeroLevelUpDict;

    //時刻補正用
    private static long targetTime;
    /// <summary>
    /// Cached copies of the PlayerPrefs time values used by GetSystemTime and CheckTimeIsDif.
    /// targetTime holds the last time returned, in seconds.
    /// </summary>
    private static long noWebTime;
    private static long hasWebDifTime;
    /// <summary>
    /// Set to true when CheckTimeIsDif moves the clock forward. No code in this class sets it back
    /// to false.
    /// </summary>
    public static bool isFixTime;

    //ランダムシード
    public static int randomSeed;
    /// <summary>
    /// UpdateChangeRandom needs this flag to be true. ChangeAllRandomSeed also needs it unless the
    /// caller passes l_CanSkipLimit.
    /// </summary>
    public static bool canStartRandomSeed;
    /// <summary>
    /// Seconds added up by UpdateChangeRandom. It goes back to 0 each time it reaches
    /// needWaitChangeRandomTime.
    /// </summary>
    public static float changeRandomWaitTime;
    private static Dictionary<string, int> hw;

    //=================定数宣言===============

    private static float effectTime = 0.8f;

    public static string SENCE_LIANJIN = "AlchemyButton";
    public static string SENCE_HOTEL = "HotelButton";
    public static string SENCE_SHOP = "ShopButton";
    public static string SENCE_SMITHY = "SmithyButton";
    public static string SENCE_MINE = "MineButton";
    public static string SENCE_FOREST = "ForestButton";
    public static string SENCE_FURNACE = "FurnaceButton";
    public static string SENCE_POT = "PotButton";
    public static string SENCE_QUESTMARK = "QuestMark";
    public static string SENCE_HOME = "HomeButton";
    public static string SENCE_DEAL = "DealButton";

    /// <summary>
    /// The five rarity values add up to 100 (50 + 30 + 10 + 7 + 3).
    /// </summary>
    public static float COMMON_RARELEVEL = 50f;
    public static float NORMAL_RARELEVEL = 30f;
    public static float RARE_RARELEVEL = 10f;
    public static float SUPERRARE_REARELEVEL = 7f;
    public static float LEGEND_REARELEVEL = 3f;

    public static int LAYER_CAMERANPC = 12;
    public static int LAYER_EFFECT = 13;
    public static int LAYER_LOADING = 14;

    /// <summary>
    /// GetInvertalTime multiplies INTERVAL_BASETIME by the saved rate and never returns less than
    /// INTERVAL_MINTIME.
    /// </summary>
    public static int INTERVAL_BASETIME = 60;
    public static int INTERVAL_MINTIME = 5;
    public static int maxCreditNumber = 3;

    public static float LoadingEffectTime = 0.3f;
    public static float ScaleEffectTime = 0.2f;
    public static float HeroMessageEffectTime = 0.5f;
    public static float HeroMessagePlusY = 0.18f;
    public static float HeroMessageCharWaitTime = 0.2f;
    public static float HeroMessageDefaultWaitTime = 0.7f;

    public static float DropItemDropMaxPower = 150f;
    public static float DropItemDropMinPower = 50f;
    public static float DropItemLifeTiem = 15f;
    public static int DropItemProbability = 5;
    public static int MaxDropItemNumber = 5;

    /// <summary>
    /// GetBounsRate returns the three Bouns values, chosen by the state string "failure", "success"
    /// or "perfect".
    /// </summary>
    public static float DilaoBounsFailureRate = 0.3f;
    public static float DilaoBounsSuccessRate = 1f;
    public static float DilaoBounsPerfectRate = 1.3f;
    public static float DilaoTiredFailureRate = 0.7f;
    public static float DilaoTiredSuccessRate = 0.5f;
    public static float DilaoTiredPerfectRate = 0.1f;

    public static int ZhizaoPlusNeedGem = 6;
    public static int LianjinPlusNeedGem = 6;
    public static int MinePlusNeedGem = 6;
    public static int ForestPlusNeedGem = 6;

    public static float PiqiToHpRate = 0.5f;
    public static float HaoyunToAtkRate = 0.3f;
    public static float ZouweiToAtkRate = 0.3f;

    private static float _TimeSpeed = 0.01f;
    /// <summary>
    /// GetGemToMoneyNeedGem uses this as the amount of money that one gem is worth.
    /// </summary>
    public static int gemEqMoney = 170;
    /// <summary>
    /// UpdateChangeRandom reseeds each time this many seconds have built up.
    /// </summary>
    private static float needWaitChangeRandomTime = 2f;

    //更新レベルごとの時間倍率
    private static readonly string[] UpgradeRateByLevel = { "0.9", "0.8", "0.7", "0.6", "0.5" };

    //アクセサリーの番号
    private const string AccessoryCodePrefix = "buildEquipment_";
    /// <summary>
    /// Holds the codes that TryGetAccessoryKey accepts after the prefix. The lookup uses
    /// Array.IndexOf, so the order does not matter, and codes not listed, such as "001" or "017",
    /// are rejected.
    /// </summary>
    private static readonly string[] AccessoryCodes = {
        "002", "003", "004", "005", "006", "007", "008", "009",
        "010", "011", "012", "013", "014", "015", "018", "016"
    };

    //===================メソッド宣言=================

    public static float TimeSpeed {
        // Returns 1 unless a UIManager exists and has UseSpeedUp on. In that case it returns the
        // stored 0.01.
        get {
            if (uiManager == null || !uiManager.UseSpeedUp) {
                return 1f;
            }
            return _TimeSpeed;
        }
    }

    public static float GetEffectTime() {
        return effectTime;
    }

    public static void Init() {
        // Needs a UIRoot in the scene. If none is found, the next line reads activeHeight from a
        // null reference.
        root = Object.FindObjectOfType<UIRoot>();
        // For example, with activeHeight 640 on a 1920x1080 screen, scale is 640/1080. That gives
        // screenHeight 640 and screenWidth ceil(1137.78) = 1138.
        float scale = (float)root.activeHeight / (float)Screen.height;
        screenHeight = Mathf.CeilToInt(Screen.height * scale);
        screenWidth = Mathf.CeilToInt(Screen.width * scale);
    }

    /// <summary>
    /// CommonConfigの1行目から設定値を読み込む
    /// </summary>
    public static void LoadCsv() {
        // If the CommonConfig table has not been loaded, an error is logged and every setting
        // keeps its current value.
        if (!ConfigDataConllection.configs.ContainsKey("CommonConfig")) {
            Debug.LogError("Can not find CommonConfig !!");
            return;
        }
        TableData table = ConfigDataConllection.configs["CommonConfig"];
        // Only the first row is read. Each column index below is a fixed field position in that
        // row.
        Row row = table[0];

        // Fresh collections are made on each call, so calling LoadCsv again replaces the earlier
        // data instead of adding to it.
        HeroLevelUpDict = new Dictionary<int, int>();
        UnlockItemFormularList = new List<string>();
        InitAddItemList = new List<ItemInfo>();
        UnlickHeroList = new List<string>();
        BanStringList = new List<string>();
        BanStringList2 = new List<string>();

        ReadFloat(row, 0, ref DifficultyBalance);
        ReadFloat(row, 1, ref FailureRate);
        ReadFloat(row, 2, ref NormalPassRate);

        // Column 3 holds backtick-separated entries. An empty cell leaves the list empty.
        if (!string.IsNullOrEmpty(row[3])) {
            UnlockItemFormularList.AddRange(SplitField(row[3], '`'));
        }

        // Column 4 holds starting items in the form "id-count`id-count".
        ReadInitItems(row[4]);

        if (!string.IsNullOrEmpty(row[5])) {
            UnlickHeroList.AddRange(SplitField(row[5], '`'));
        }

        if (!string.IsNullOrEmpty(row[6])) {
            // level is increased before each Add, so the first value gets key 2. For example,
            // "100`250" gives {2:100, 3:250}. int.Parse throws if an entry is not an integer.
            int level = 1;
            foreach (string needExp in SplitField(row[6], '`')) {
                level++;
                HeroLevelUpDict.Add(level, int.Parse(needExp));
            }
        }

        ReadFloat(row, 7, ref MinHP);
        ReadFloat(row, 8, ref BiliToHpRate);
        ReadFloat(row, 9, ref YanzhiToHpRate);
        ReadFloat(row, 10, ref MinAttack);
        ReadFloat(row, 11, ref BiliToAtkRate);
        ReadFloat(row, 12, ref ZhiliToAtkRate);
        ReadFloat(row, 13, ref MinDefence);
        ReadFloat(row, 14, ref YanzhiToDefRate);
        ReadFloat(row, 15, ref MaxCD);
        ReadFloat(row, 16, ref MinCD);
        ReadFloat(row, 17, ref ZouweiToCD);
        ReadFloat(row, 18, ref MinFlee);
        ReadFloat(row, 19, ref ZouweiToFleeRate);
        ReadFloat(row, 20, ref HaoyunToFleeRate);
        ReadFloat(row, 21, ref MinCrit);
        ReadFloat(row, 22, ref PiqiToCritRate);
        ReadFloat(row, 23, ref HaoyunToCritRate);
        // The column order here is DodgeRate then DodgeM1, and CritRate then CritM1. This differs
        // from the order in which the fields are declared.
        ReadFloat(row, 24, ref DodgeRate);
        ReadFloat(row, 25, ref DodgeM1);
        ReadFloat(row, 26, ref CritRate);
        ReadFloat(row, 27, ref CritM1);

        // Columns 28 and 29 fill the two ban-word lists. ReadBanWords may skip them, depending on
        // a saved registration time.
        ReadBanWords(row[28], BanStringList);
        ReadBanWords(row[29], BanStringList2);
    }

    //空でなければ数値として読み込む
    private static void ReadFloat(Row row, int index, ref float target) {
        if (!string.IsNullOrEmpty(row[index])) {
            // InvariantCulture makes "1.5" parse with a dot as the decimal mark on any device
            // locale.
            target = float.Parse(row[index], System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    //区切り文字ごとに分割する(最後の文字は常に最後の要素に含める)
    private static List<string> SplitField(string text, char separator) {
        // Splits the text into parts. Example: "a`b" becomes ["a","b"]. The final character is
        // always added to the last part, even when it is the separator, so "a`" gives ["a`"].
        // Empty text gives an empty list.
        List<string> parts = new List<string>();
        string current = string.Empty;
        for (int i = 0; i < text.Length; i++) {
            // The last character ends the final part, so no text is left over when the loop
            // finishes.
            bool isLast = i == text.Length - 1;
            if (text[i] == separator || isLast) {
                if (isLast) {
                    current += text[i];
                }
                parts.Add(current);
                current = string.Empty;
            }
            else {
                current += text[i];
            }
        }
        return parts;
    }

    //「ID-個数`ID-個数」の形式で初期アイテムを読み込む
    private static void ReadInitItems(string text) {
        // Reads pairs. Example: "10001-3`10002-5" gives two items: id 10001 with num 3, and id
        // 10002 with num 5.
        if (string.IsNullOrEmpty(text)) {
            return;
        }
        string current = string.Empty;
        ItemInfo item = null;
        for (int i = 0; i < text.Length; i++) {
            bool isLast = i == text.Length - 1;
            if (text[i] == '`' || isLast) {
                if (isLast) {
                    current += text[i];
                }
                // item was created by the '-' seen before this point. The number read since then
                // becomes its count, replacing the 1 given to the constructor.
                item.num = int.Parse(current);
                InitAddItemList.Add(item);
                current = string.Empty;
            }
            else if (text[i] == '-') {
                // The digits before '-' are parsed as the item id. The 1 passed here is only a
                // starting count until the digits after the '-' are read.
                item = new ItemInfo(int.Parse(current), 1, false);
                current = string.Empty;
            }
            else {
                current += text[i];
            }
        }
    }

    //登録前のみ禁止ワードを読み込む
    private static void ReadBanWords(string text, List<string> target) {
        if (string.IsNullOrEmpty(text)) {
            return;
        }
        // Once the registration-time key holds a value, no words are added. The lists then stay as
        // the empty lists made by LoadCsv.
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString(GameMenu.SAVEKEY_HDCREGISTERTIME))) {
            return;
        }
        // Words are split on U+3001, the ideographic comma, not on a backtick. A word already in
        // the list is skipped.
        foreach (string word in SplitField(text, '\u3001')) {
            if (!target.Contains(word)) {
                target.Add(word);
            }
        }
    }

    /// <summary>
    /// Unknown state strings are logged, and the method returns 0.
    /// </summary>
    public static float GetBounsRate(string p_BounsState) {
        switch (p_BounsState) {
            case "success":
                return DilaoBounsSuccessRate;
            case "failure":
                return DilaoBounsFailureRate;
            case "perfect":
                return DilaoBounsPerfectRate;
            default:
                Debug.LogError("GetBounsRate error:" + p_BounsState);
                break;
        }
        return 0f;
    }

    public static int GetLevelUpNeedExp(int currentLevel) {
        // Computes ((L-1)^3 + 60) / 5 * (2(L-1) + 60), cut down to an int. Level 1 gives 12 * 60 =
        // 720. Level 2 gives 12.2 * 62 = 756.4, which becomes 756.
        float needExp = (Mathf.Pow((float)(currentLevel - 1), 3f) + 60f) / 5f * ((currentLevel - 1) * 2 + 60);
        return (int)needExp;
    }

    public static long GetDataTimeSecond(long p_Tick) {
        // A DateTime tick is 100 nanoseconds, so multiplying by 1e-7 turns ticks into seconds.
        return (long)(p_Tick * 1e-07);
    }

    public static System.DateTime GetSystemDateTime(bool l_NeedWebTime = false) {
        // Ticks count from 1 January of year 1. Adding the second count to that date rebuilds the
        // current time cut to whole seconds. With web time, the corrected seconds from
        // GetSystemTime are used instead.
        System.DateTime dateTime = new System.DateTime(1, 1, 1);
        long seconds = (long)(System.DateTime.Now.Ticks * 1e-07);
        if (l_NeedWebTime) {
            seconds = GetSystemTime();
        }
        dateTime = dateTime.AddSeconds((double)seconds);
        return dateTime;
    }

    public static string GetSystemTimeStr() {
        string timeStr = string.Empty;
        System.DateTime now = System.DateTime.Now;
        // Builds the local time as yyyyMMddHHmmss. Each part below 10 gets a leading zero, so
        // 9:05:03 on 7 March becomes "...0307090503".
        timeStr += now.Year;
        if (now.Month < 10) {
            timeStr += "0";
        }
        timeStr += now.Month;
        if (now.Day < 10) {
            timeStr += "0";
        }
        timeStr += now.Day;
        if (now.Hour < 10) {
            timeStr += "0";
        }
        timeStr += now.Hour;
        if (now.Minute < 10) {
            timeStr += "0";
        }
        timeStr += now.Minute;
        if (now.Second < 10) {
            timeStr += "0";
        }
        timeStr += now.Second;
        return timeStr;
    }

    /// <summary>
    /// 現在時刻を秒で返す(ネット時刻が取れていれば補正する)
    /// </summary>
    public static long GetSystemTime() {
        // The checks run in order: debug mode first, then the live web offset, then the saved web
        // offset, then local time only.
        if (gameManager != null && gameManager.DebugMode) {
            targetTime = (long)(System.DateTime.Now.Ticks * 1e-07);
            return targetTime;
        }
        // webPlusTime is a number of seconds added to the device clock. After it is added,
        // CheckTimeIsDif may move the result forward again.
        if (gameManager != null && GameManager.m_WebTimeState == "success") {
            targetTime = (long)(System.DateTime.Now.Ticks * 1e-07 + GameManager.webPlusTime);
            CheckTimeIsDif();
            return targetTime;
        }
        // When no live web time is available, a web offset saved earlier in PlayerPrefs is used.
        // long.Parse throws if the saved text is not an integer.
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("webPlusTime"))) {
            long webPlusTime = long.Parse(PlayerPrefs.GetString("webPlusTime"));
            targetTime = (long)(System.DateTime.Now.Ticks * 1e-07 + webPlusTime);
            CheckTimeIsDif();
            return targetTime;
        }
        targetTime = (long)(System.DateTime.Now.Ticks * 1e-07);
        // Saves the time reached without any web offset. CheckTimeIsDif later uses it to stop
        // web-corrected time from falling behind this point.
        PlayerPrefs.SetString("NoWebTime", targetTime.ToString());
        return targetTime;
    }

    public static double GetSystemTimeDouble() {
        // The long result is widened to double with no other change.
        return GetSystemTime();
    }

    //オフライン時に記録した時刻より戻っていれば補正する
    private static void CheckTimeIsDif() {
        // Example: NoWebTime is 1000 and targetTime is 900. The gap of 100 is saved as
        // HasWebDifTime, NoWebTime is cleared and targetTime becomes 1000. Because NoWebTime is
        // now empty, later calls take the branch below and add the same 100.
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("NoWebTime"))) {
            noWebTime = long.Parse(PlayerPrefs.GetString("NoWebTime"));
            // If the corrected time is not earlier than NoWebTime, nothing changes. NoWebTime
            // stays set, so the saved gap is not added in this call.
            if (targetTime < noWebTime) {
                PlayerPrefs.SetString("HasWebDifTime", (noWebTime - targetTime).ToString());
                PlayerPrefs.SetString("NoWebTime", string.Empty);
                isFixTime = true;
                targetTime += noWebTime - targetTime;
            }
        }
        else if (!string.IsNullOrEmpty(PlayerPrefs.GetString("HasWebDifTime"))) {
            hasWebDifTime = long.Parse(PlayerPrefs.GetString("HasWebDifTime"));
            targetTime += hasWebDifTime;
        }
    }

    /// <summary>
    /// Returns the day of the year (1 to 366) with no year. Two days with the same day number in
    /// different years give the same result.
    /// </summary>
    public static long GetDay() {
        if (gameManager != null && gameManager.DebugMode) {
            return System.DateTime.Now.DayOfYear;
        }
        if (GameManager.m_WebTimeState == "success") {
            return System.DateTime.Now.AddSeconds((double)GameManager.webPlusTime).DayOfYear;
        }
        return System.DateTime.Now.DayOfYear;
    }

    /// <summary>
    /// Pass false to get the device hour even when a web offset is available.
    /// </summary>
    public static int GetHour(bool l_GetWebTime = true) {
        if (gameManager != null && gameManager.DebugMode) {
            return System.DateTime.Now.Hour;
        }
        if (GameManager.m_WebTimeState == "success" && l_GetWebTime) {
            return System.DateTime.Now.AddSeconds((double)GameManager.webPlusTime).Hour;
        }
        return System.DateTime.Now.Hour;
    }

    /// <summary>
    /// 残り秒数から必要な宝石数を求める(15分ごとに1個)
    /// </summary>
    public static int GetNeedGem(int sec) {
        // One gem for each 900 seconds, plus one more when the remainder is over 0.1 of a block,
        // and never less than 1. Example: 1000 s is 1.11 blocks, giving 2 gems. 950 s is 1.06
        // blocks, giving 1. 0 s gives 1.
        float ratio = sec / 900f;
        int needGem = sec / 900;
        ratio -= needGem;
        if (ratio > 0.1f) {
            needGem++;
        }
        if (needGem <= 0) {
            needGem = 1;
        }
        return needGem;
    }

    public static int GetDilaoBounsExp(int p_DilaodefLevel) {
        // Level 0 returns 100. Above that, the result is (L-1)^2 / 10 * 200 + 200, so level 1
        // gives 200 and level 3 gives 280.
        if (p_DilaodefLevel == 0) {
            return 100;
        }
        float exp = Mathf.Pow((float)(p_DilaodefLevel - 1), 2f) / 10f * 200f + 200f;
        return (int)exp;
    }

    public static int GetHeroWorkExp(int p_HeroLevel, WorkInfoDef p_WorkDef) {
        if (p_WorkDef == null) {
            Debug.LogError("获取经验出错");
            return 1;
        }
        // Starts from the same curve as GetDilaoBounsExp, then multiplies by 12 and divides by
        // 1.5, 22 and 60. Level 1 gives 200 * 12 / 1.5 / 22 / 60 ≈ 1.21. With halfHour that
        // becomes 36.4, and after the final 1.5 factor it is 54.
        double exp = (Mathf.Pow((float)(p_HeroLevel - 1), 2f) / 10f * 200f + 200f) * 12f / 1.5 / 22d / 60d;
        if (p_WorkDef.timeLabelType == WorkUITimeType.halfHour) {
            exp *= 30d;
        }
        else if (p_WorkDef.timeLabelType == WorkUITimeType.oneHour) {
            exp *= 48d;
        }
        else if (p_WorkDef.timeLabelType == WorkUITimeType.fourHour) {
            exp *= 144d;
        }
        else if (p_WorkDef.timeLabelType == WorkUITimeType.eightHour) {
            exp *= 192d;
        }
        else {
            Debug.LogError("未知类型");
            return 1;
        }
        float levelBonus = 1f;
        // Levels 11 to 20 have level * 0.05 of 1 or less, so the Max keeps the bonus at 1 for
        // them. The bonus only rises above 1 past level 20. For example, level 30 gives 1.5.
        if (p_HeroLevel > 10) {
            levelBonus = Mathf.Max(1f, p_HeroLevel * 0.05f);
        }
        exp *= 1.5f * levelBonus;
        return (int)exp;
    }

    public static int GetGemToMoneyNeedGem(int p_TargetMoney) {
        // Uses the same rounding as GetNeedGem. With gemEqMoney at 170, 350 money is 2.06 gems,
        // giving 2. 400 money is 2.35 gems, giving 3. The result is never below 1.
        int needGem = p_TargetMoney / gemEqMoney;
        float ratio = (float)p_TargetMoney / (float)gemEqMoney;
        ratio -= needGem;
        if (ratio > 0.1f) {
            needGem++;
        }
        if (needGem <= 0) {
            needGem = 1;
        }
        return needGem;
    }

    //アクセサリーの保存キーを求める
    private static bool TryGetAccessoryKey(string p_LogicCode, out string saveKey) {
        saveKey = null;
        // Accepts only codes that begin with the prefix and end in one of the listed
        // AccessoryCodes. Everything else returns false and leaves saveKey null.
        if (p_LogicCode == null || !p_LogicCode.StartsWith(AccessoryCodePrefix)) {
            return false;
        }
        string code = p_LogicCode.Substring(AccessoryCodePrefix.Length);
        if (System.Array.IndexOf(AccessoryCodes, code) < 0) {
            return false;
        }
        // For example, "buildEquipment_005" gives "80005" followed by
        // ItemConfig.AccessoryState_SaveKey.
        saveKey = "80" + code + ItemConfig.AccessoryState_SaveKey;
        return true;
    }

    public static bool GetAccessoryIsCreate(string p_LogicCode) {
        string saveKey;
        if (TryGetAccessoryKey(p_LogicCode, out saveKey)) {
            // An accessory counts as made when its int value is not 0. StartSpecialLogic sets it
            // to 1.
            return PlayerPrefs.GetInt(saveKey) != 0;
        }
        Debug.LogError("无法识别的类型 ：" + p_LogicCode);
        return false;
    }

    //末尾の数字(01〜05)から時間倍率を求める
    private static string UpgradeRate(string p_LogicCode) {
        // Subtracting '0' from the last character gives its digit. "tjUpdate03" gives 3, which
        // selects index 2, "0.7". A last digit outside 1 to 5 would index outside
        // UpgradeRateByLevel.
        int level = p_LogicCode[p_LogicCode.Length - 1] - '0';
        return UpgradeRateByLevel[level - 1];
    }

    private static void AddFloatPref(string saveKey, float amount) {
        // The amount is added to the saved value, which starts at 0 when the key is missing. Each
        // call stacks on the one before.
        float value = PlayerPrefs.GetFloat(saveKey);
        value += amount;
        PlayerPrefs.SetFloat(saveKey, value);
    }

    /// <summary>
    /// 建築・強化で発生する特殊処理
    /// </summary>
    public static void StartSpecialLogic(string p_LogicCode) {
        // Each case is one building or upgrade code. Most cases save a value to PlayerPrefs, and
        // some also refresh the mine or forest logic right away.
        switch (p_LogicCode) {
            case "buildKuang":
                uiManager.kuangLogic.ClickClearButtonLogic(null);
                break;
            case "buildForest":
                uiManager.forestLogic.ClickClearButtonLogic(null);
                break;

            // The five levels of each upgrade overwrite the same rate key, so only the most recent
            // level applies.
            case "tjUpdate01":
            case "tjUpdate02":
            case "tjUpdate03":
            case "tjUpdate04":
            case "tjUpdate05":
                PlayerPrefs.SetString("tieJiangIntervalTimeRate", UpgradeRate(p_LogicCode));
                break;
            case "ljUpdate01":
            case "ljUpdate02":
            case "ljUpdate03":
            case "ljUpdate04":
            case "ljUpdate05":
                PlayerPrefs.SetString("lianJinIntervalTimeRate", UpgradeRate(p_LogicCode));
                break;
            case "kuangUpdate01":
            case "kuangUpdate02":
            case "kuangUpdate03":
            case "kuangUpdate04":
            case "kuangUpdate05":
                PlayerPrefs.SetString("kuangIntervalTimeRate", UpgradeRate(p_LogicCode));
                // The mine and forest rates are also pushed straight to their logic objects. The
                // other rate keys are only saved here.
                uiManager.kuangLogic.UpdateIntervalTime(true);
                break;
            case "forestUpdate01":
            case "forestUpdate02":
            case "forestUpdate03":
            case "forestUpdate04":
            case "forestUpdate05":
                PlayerPrefs.SetString("forestIntervalTimeRate", UpgradeRate(p_LogicCode));
                uiManager.forestLogic.UpdateIntervalTime(true);
                break;
            case "tjcjUpdate01":
            case "tjcjUpdate02":
            case "tjcjUpdate03":
            case "tjcjUpdate04":
            case "tjcjUpdate05":
                PlayerPrefs.SetString("tiejiangChoujiangIntervalTimeRate", UpgradeRate(p_LogicCode));
                break;
            case "ljcjUpdate01":
            case "ljcjUpdate02":
            case "ljcjUpdate03":
            case "ljcjUpdate04":
            case "ljcjUpdate05":
                PlayerPrefs.SetString("lianjinChoujiangIntervalTimeRate", UpgradeRate(p_LogicCode));
                break;
            case "hotelUpdate01":
            case "hotelUpdate02":
            case "hotelUpdate03":
            case "hotelUpdate04":
            case "hotelUpdate05":
                PlayerPrefs.SetString("hotelIntervalTimeRate", UpgradeRate(p_LogicCode));
                break;

            case "forestDropUpdate01":
                // Each drop upgrade replaces the saved drop-list name and then makes the matching
                // logic reload its list.
                PlayerPrefs.SetString(ForestLogic.ForestDropListSaveKey, "forest2");
                uiManager.forestLogic.ResetDropList();
                break;
            case "forestDropUpdate02":
                PlayerPrefs.SetString(ForestLogic.ForestDropListSaveKey, "forest3");
                uiManager.forestLogic.ResetDropList();
                break;
            case "forestDropUpdate03":
                PlayerPrefs.SetString(ForestLogic.ForestDropListSaveKey, "forest4");
                uiManager.forestLogic.ResetDropList();
                break;
            case "kuangDropUpdate01":
                // The mine drop-list key is also defined on ForestLogic.
                PlayerPrefs.SetString(ForestLogic.MineDropListSaveKey, "mine2");
                uiManager.kuangLogic.ResetDropList();
                break;
            case "kuangDropUpdate02":
                PlayerPrefs.SetString(ForestLogic.MineDropListSaveKey, "mine3");
                uiManager.kuangLogic.ResetDropList();
                break;
            case "kuangDropUpdate03":
                PlayerPrefs.SetString(ForestLogic.MineDropListSaveKey, "mine4");
                uiManager.kuangLogic.ResetDropList();
                break;

            // These cases add to the saved values through AddFloatPref. Running the same code
            // twice adds the amount twice.
            case "buildBed01":
            case "buildChair01":
                AddFloatPref(CreateSystemManager.SaveKey_HotelSleepLessRate, 0.1f);
                break;
            case "buildDitan01":
                AddFloatPref(CreateSystemManager.SaveKey_AddZouweiValue, 1f);
                break;
            case "buildLaoyezhong01":
            case "buildShuZhuo":
            case "buildShuGui":
                AddFloatPref(CreateSystemManager.SaveKey_AddJizhiValue, 1f);
                break;
            case "buildBilu01":
                AddFloatPref(CreateSystemManager.SaveKey_ZhiZaoLessRate, 0.1f);
                break;
            case "buildTaigu01":
            case "buildHuopen01":
            case "buildYouHua":
                AddFloatPref(CreateSystemManager.SaveKey_AddPiqiValue, 1f);
                break;
            case "buildLianjinzhuo01":
                AddFloatPref(CreateSystemManager.SaveKey_LianjinLessRate, 0.1f);
                break;
            case "buildKuijia01":
            case "buildShuQin":
            case "buildPingFeng":
                AddFloatPref(CreateSystemManager.SaveKey_AddYanzhiValue, 1f);
                break;
            case "buildSword01":
                AddFloatPref(CreateSystemManager.SaveKey_AddBiliValue, 1f);
                break;
            case "buildMuXiang":
            case "buildMuTong":
            case "buildChugui01":
                // Adds 5 space to the forest and 5 to the mine in the same call.
                uiManager.forestLogic.AddSpace(5);
                uiManager.kuangLogic.AddSpace(5);
                break;
            case "buildMuNaiYi":
            case "buildZhenLi":
                AddFloatPref(CreateSystemManager.SaveKey_AddHaoyunRate, 0.05f);
                break;
            case "buildMoJing":
                AddFloatPref(CreateSystemManager.SaveKey_AddPiqiRate, 0.05f);
                break;
            case "buildWangZuo":
                AddFloatPref(CreateSystemManager.SaveKey_AddYanzhiRate, 0.05f);
                break;

            default:
                // Codes not matched above are checked as accessory codes. Unmatched codes are
                // logged and change nothing.
                string accessoryKey;
                if (TryGetAccessoryKey(p_LogicCode, out accessoryKey)) {
                    PlayerPrefs.SetInt(accessoryKey, 1);
                }
                else {
                    Debug.LogError("无法识别的特殊事件ID :" + p_LogicCode);
                }
                break;
        }
    }

    public static int GetInvertalTime(string p_Type) {
        // Only "forest" and "kuang" are handled. Any other type logs an error and returns the base
        // time without reading a rate.
        string savedRate = "1";
        if (p_Type == "forest") {
            savedRate = PlayerPrefs.GetString("forestIntervalTimeRate");
        }
        else if (p_Type == "kuang") {
            savedRate = PlayerPrefs.GetString("kuangIntervalTimeRate");
        }
        else {
            Debug.LogError("无法识别的类型");
            return INTERVAL_BASETIME;
        }
        float rate = 1f;
        if (!string.IsNullOrEmpty(savedRate)) {
            rate = float.Parse(savedRate, System.Globalization.CultureInfo.InvariantCulture);
        }
        // The result is cut down to an int and never drops below INTERVAL_MINTIME. With rate
        // "0.5", 60 * 0.5 gives 30. With no saved rate, the base 60 is kept.
        int intervalTime = (int)(INTERVAL_BASETIME * rate);
        if (intervalTime < INTERVAL_MINTIME) {
            intervalTime = INTERVAL_MINTIME;
        }
        return intervalTime;
    }

    public static float GetLessCreateTime(string p_Type) {
        if (p_Type == "tiejiang") {
            // Returns 1 minus the reduction built up by StartSpecialLogic. One buildBilu01 gives
            // 0.9, and two give 0.8.
            return 1f - PlayerPrefs.GetFloat(CreateSystemManager.SaveKey_ZhiZaoLessRate);
        }
        if (p_Type == "lianjin") {
            return 1f - PlayerPrefs.GetFloat(CreateSystemManager.SaveKey_LianjinLessRate);
        }
        Debug.LogError("获取减少时间出错");
        return 1f;
    }

    //種類ごとの時間倍率の保存キー
    private static string GetIntervalRateSaveKey(string p_Type) {
        // Maps each type name to the PlayerPrefs key that StartSpecialLogic writes. Unknown types
        // return null.
        switch (p_Type) {
            case "forest":
                return "forestIntervalTimeRate";
            case "kuang":
                return "kuangIntervalTimeRate";
            case "tiejiang":
                return "tieJiangIntervalTimeRate";
            case "lianjin":
                return "lianJinIntervalTimeRate";
            case "tiejiangChoujiang":
                return "tiejiangChoujiangIntervalTimeRate";
            case "lianjinChoujiang":
                return "lianjinChoujiangIntervalTimeRate";
            case "hotel":
                return "hotelIntervalTimeRate";
            default:
                return null;
        }
    }

    /// <summary>
    /// 時間倍率を返す(説明用ならレベル表記にする)
    /// </summary>
    public static string GetInvertalTimeRate(string p_Type, bool p_NeedShuoming = false) {
        string saveKey = GetIntervalRateSaveKey(p_Type);
        if (saveKey == null) {
            Debug.LogError("无法识别的类型:" + p_Type);
            return "1.0";
        }
        float rate = 1f;
        string savedRate = PlayerPrefs.GetString(saveKey);
        if (!string.IsNullOrEmpty(savedRate)) {
            rate = float.Parse(savedRate, System.Globalization.CultureInfo.InvariantCulture);
        }
        if (p_NeedShuoming) {
            // Turns the rate into a level number. Rate 1 gives 1, 0.7 gives 4 and 0.5 gives 6.
            // Rounding (1 - rate) * 10 keeps float error from cutting 2.9999 down to 2.
            return ((int)Mathf.Round((1f - rate) * 10f) + 1).ToString();
        }
        return rate.ToString();
    }

    public static int ChangeRandomSeed() {
        // Gets the new seed from GameManager and keeps it in randomSeed for the next add or
        // remove.
        randomSeed = GameManager.GetRandomSeed();
        return randomSeed;
    }

    /// <summary>
    /// 旧シードを外してから新しいシードを全データに加える
    /// </summary>
    public static void ChangeAllRandomSeed(bool l_CanSkipLimit = false) {
        // When seeding is not allowed and no skip is asked for, a tip is shown instead and nothing
        // changes.
        if (!canStartRandomSeed && !l_CanSkipLimit) {
            uiManager.TanChuTip("return", "normal", false);
            return;
        }
        if (AppStore.specialParam5 > 2) {
            return;
        }
        // The old seed is taken off every data set before randomSeed changes, and the new seed is
        // added afterwards. Each value therefore moves by exactly the difference between the two
        // seeds. Doing it in any other order would leave the old seed mixed into the values.
        BuildingConfigChangeRandom(false);
        ItemConfigChangeRandom(false);
        HeroProfileChangeRandom(false);
        HeroConfigChangeRandom(false);
        MarketConfigChangeRandom(false);
        ChangeRandomSeed();
        BuildingConfigChangeRandom(true);
        ItemConfigChangeRandom(true);
        HeroProfileChangeRandom(true);
        HeroConfigChangeRandom(true);
        MarketConfigChangeRandom(true);
    }

    private static int GetSeedOffset(bool l_IsPlus) {
        // Returns +randomSeed to add the seed and -randomSeed to take it off. Both directions use
        // the current seed, so a remove has to run before randomSeed is changed.
        int offset = randomSeed;
        if (!l_IsPlus) {
            offset *= -1;
        }
        return offset;
    }

    public static void ItemConfigChangeRandom(bool l_IsPlus) {
        if (ItemConfig.defs == null) {
            Debug.LogError("不该为空!!!!!!!!!!");
            return;
        }
        int offset = GetSeedOffset(l_IsPlus);
        // Null entries are logged and skipped, and the rest of the dictionary is still changed.
        foreach (ItemDef itemDef in ItemConfig.defs.Values) {
            if (itemDef == null) {
                Debug.LogError("不该为空!!!!!!!!!!");
            }
            else {
                itemDef.o_itemCost += offset;
                itemDef._createTime += offset;
                itemDef._itemYanzhi += offset;
                itemDef._itemLuck += offset;
                itemDef._itemBili += offset;
                itemDef._itemJizhi += offset;
                itemDef._itemZouwei += offset;
                itemDef._itemPiqi += offset;
            }
        }
    }

    public static void HeroProfileChangeRandom(bool l_IsPlus) {
        if (gameManager.m_HeroBotList == null) {
            Debug.LogError("不该为空!!!!!!!!!!");
            return;
        }
        int offset = GetSeedOffset(l_IsPlus);
        foreach (MineBotAI heroBot in gameManager.m_HeroBotList) {
            if (heroBot == null || heroBot.heroProfile == null) {
                Debug.LogError("不该为空!!!!!!!!!!");
            }
            else {
                // A profile that was never given a seed is skipped when removing. This means a new
                // profile is not lowered by a seed it never got. The flag is set when the seed is
                // added.
                if (!heroBot.heroProfile.isChangeRandomSeed && !l_IsPlus) {
                    continue;
                }
                if (l_IsPlus) {
                    heroBot.heroProfile.isChangeRandomSeed = true;
                }
                heroBot.heroProfile._exp += offset;
                heroBot.heroProfile.o_level += offset;
            }
        }
    }

    public static void HeroConfigChangeRandom(bool l_IsPlus) {
        if (HeroConfig.defs == null) {
            Debug.LogError("不该为空!!!!!!!!!!");
            return;
        }
        int offset = GetSeedOffset(l_IsPlus);
        foreach (HeroDef heroDef in HeroConfig.defs.Values) {
            if (heroDef == null) {
                Debug.LogError("不该为空!!!!!!!!!!");
            }
            else {
                heroDef.heroGrowInfo._defaultYanzhi += offset;
                heroDef.heroGrowInfo._growYanzhi += offset;
                heroDef.heroGrowInfo._defaultHaoyun += offset;
                heroDef.heroGrowInfo._growHaoyun += offset;
                heroDef.heroGrowInfo._defaultBili += offset;
                heroDef.heroGrowInfo._growBili += offset;
                heroDef.heroGrowInfo._defaultJizhi += offset;
                heroDef.heroGrowInfo._growJizhi += offset;
                heroDef.heroGrowInfo._defaultZouwei += offset;
                heroDef.heroGrowInfo._growZouwei += offset;
                heroDef.heroGrowInfo._defaultPiqi += offset;
                heroDef.heroGrowInfo._growPiqi += offset;
            }
        }
    }

    public static void MarketConfigChangeRandom(bool l_IsPlus) {
        if (MarketConfig.defs == null) {
            Debug.LogError("不该为空!!!!!!!!!!");
            return;
        }
        int offset = GetSeedOffset(l_IsPlus);
        foreach (MarketDef marketDef in MarketConfig.defs.Values) {
            if (marketDef == null) {
                Debug.LogError("不该为空!!!!!!!!!!");
            }
            else {
                marketDef._buyCost += offset;
                if (marketDef.giveItemInfo != null && marketDef.giveItemInfo.Count > 0) {
                    foreach (ItemInfo itemInfo in marketDef.giveItemInfo) {
                        // Only reward items with needChangeSeed are shifted. All other counts keep
                        // their values.
                        if (itemInfo.needChangeSeed) {
                            itemInfo._num += offset;
                        }
                    }
                }
            }
        }
    }

    public static void BuildingConfigChangeRandom(bool l_IsPlus) {
        if (BuildingConfig.defs == null) {
            Debug.LogError("不该为空!!!!!!!!!!");
            return;
        }
        int offset = GetSeedOffset(l_IsPlus);
        foreach (BuildingDef buildingDef in BuildingConfig.defs.Values) {
            if (buildingDef == null) {
                Debug.LogError("不该为空!!!!!!!!!!");
            }
            else if (buildingDef.createNeedItemList != null && buildingDef.createNeedItemList.Count > 0) {
                foreach (ItemInfo itemInfo in buildingDef.createNeedItemList) {
                    // Only required items with needChangeSeed are shifted. Buildings with an empty
                    // or null list are left as they are.
                    if (itemInfo.needChangeSeed) {
                        itemInfo._num += offset;
                    }
                }
            }
        }
    }

    public static void UpdateChangeRandom() {
        if (!canStartRandomSeed) {
            return;
        }
        // Meant to be called once per frame. deltaTime builds up, and after 2 seconds the seeds
        // are changed. canStartRandomSeed is already true at this point, so the check in
        // ChangeAllRandomSeed passes.
        changeRandomWaitTime += Time.deltaTime;
        if (changeRandomWaitTime >= needWaitChangeRandomTime) {
            changeRandomWaitTime = 0f;
            ChangeAllRandomSeed(false);
        }
    }

    /// <summary>
    /// 経験値アイテムの所持数からボーナス倍率を求める
    /// </summary>
    public static float GetExpItemBouns() {
        // Reads three saved item counts. Each unit adds 0.1, 0.25 or 0.5 to a base of 1. For
        // example, 2 of the first and 1 of the third give 1 + 0.2 + 0.5 = 1.7.
        int smallCount = PlayerPrefs.GetInt("ItemList" + 80019.ToString());
        int middleCount = PlayerPrefs.GetInt("ItemList" + 80020.ToString());
        int largeCount = PlayerPrefs.GetInt("ItemList" + 80021.ToString());
        float bonus = 1f;
        bonus += smallCount * 0.1f;
        bonus += middleCount * 0.25f;
        bonus += largeCount * 0.5f;
        return bonus;
    }
}
