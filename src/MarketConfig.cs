/*
 * Builds and serves a shared table of MarketDef entries that are parsed from a config table
 * already loaded into ConfigDataConllection. LoadCsv picks the table for a language and walks its
 * rows. For each row, GetMarketId turns the name in column 0 into a dictionary key, and
 * LoadCustomerDef fills a MarketDef from the row's columns by position. The results go into the
 * static defs dictionary, which GetDefinition reads. On first use, GetDefinition triggers a load
 * using the saved language preference. A later LoadCsv call updates existing entries in place
 * instead of replacing them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;

/// <summary>
/// Static-only holder. It has no instance state, and all data lives in defs for the life of the
/// program.
/// </summary>
public class MarketConfig
{
    /// <summary>
    /// Shared cache keyed by an integer market id. It stays null until LoadCsv runs against an
    /// existing config, and it is reused, never recreated, on later loads. GetDefinition hands out
    /// these same MarketDef objects, so a reload with another language changes objects that callers
    /// already hold.
    /// </summary>
    public static Dictionary<int, MarketDef> defs;

    /// <summary>
    /// Maps the name in one cell of a row to the integer key that LoadCsv uses to look up an
    /// existing entry in defs. The numbers are not in name order: for example Market21 sits between
    /// Market2 and Market3, and the CaiLiaoSet names come after MaoXianSet4. Any new name must be
    /// added here and in LoadCustomerDef with matching values.
    /// </summary>
    static int GetMarketId(Row item, int p_Index)
    {
        // A null or empty cell skips every comparison and falls through to return 0 without
        // logging.
        if (!string.IsNullOrEmpty(item[p_Index]))
        {
            // Line breaks are stripped and the cleaned text is written back into the row. For
            // example "Market3\n" becomes "Market3" in the row itself, so the later column-0 parse
            // in LoadCustomerDef sees the same cleaned value. Only '\n' is removed; a trailing
            // '\r' or a space would still fail every comparison below.
            item[p_Index] = item[p_Index].Replace("\n", string.Empty);
            // Comparisons are exact and case-sensitive. "market0" matches nothing and reaches the
            // error branch.
            if (item[p_Index] == "Market0")
            {
                return 1;
            }
            else if (item[p_Index] == "Market1")
            {
                return 2;
            }
            else if (item[p_Index] == "Market2")
            {
                return 3;
            }
            else if (item[p_Index] == "Market3")
            {
                // Worked case: "Market3" returns 5, while "Market21" (below) returns 4. The keys
                // interleave the two market series rather than following the digits in the names.
                return 5;
            }
            else if (item[p_Index] == "Market4")
            {
                return 7;
            }
            else if (item[p_Index] == "Market5")
            {
                return 9;
            }
            else if (item[p_Index] == "Market6")
            {
                return 11;
            }
            else if (item[p_Index] == "Market21")
            {
                return 4;
            }
            else if (item[p_Index] == "Market31")
            {
                return 6;
            }
            else if (item[p_Index] == "Market41")
            {
                return 8;
            }
            else if (item[p_Index] == "Market51")
            {
                return 10;
            }
            else if (item[p_Index] == "Market61")
            {
                return 12;
            }
            else if (item[p_Index] == "Market7")
            {
                return 13;
            }
            else if (item[p_Index] == "Market8")
            {
                return 14;
            }
            else if (item[p_Index] == "Market9")
            {
                return 15;
            }
            else if (item[p_Index] == "Market99")
            {
                // Market99 returns 0, which is also the result for empty or unrecognised names.
                // All three therefore land on the same defs key in LoadCsv.
                return 0;
            }
            else if (item[p_Index] == "MarketA")
            {
                return 16;
            }
            else if (item[p_Index] == "MoneySet0")
            {
                return 17;
            }
            else if (item[p_Index] == "MoneySet1")
            {
                return 18;
            }
            else if (item[p_Index] == "MoneySet11")
            {
                return 19;
            }
            else if (item[p_Index] == "MoneySet2")
            {
                return 20;
            }
            else if (item[p_Index] == "MoneySet22")
            {
                return 21;
            }
            else if (item[p_Index] == "MoneySet3")
            {
                return 22;
            }
            else if (item[p_Index] == "MoneySet33")
            {
                return 23;
            }
            else if (item[p_Index] == "WeaponSet1")
            {
                return 24;
            }
            else if (item[p_Index] == "WeaponSet2")
            {
                return 25;
            }
            else if (item[p_Index] == "WeaponSet3")
            {
                return 26;
            }
            else if (item[p_Index] == "MaoXianSet1")
            {
                return 27;
            }
            else if (item[p_Index] == "MaoXianSet2")
            {
                return 28;
            }
            else if (item[p_Index] == "MaoXianSet3")
            {
                return 29;
            }
            else if (item[p_Index] == "MaoXianSet4")
            {
                return 30;
            }
            else if (item[p_Index] == "CaiLiaoSet1")
            {
                // CaiLiaoSet1 and CaiLiaoSet2 take 58 and 59, after the CaiLiao1–27 range of
                // 31–57. The order of the branches does not decide the numbers.
                return 58;
            }
            else if (item[p_Index] == "CaiLiaoSet2")
            {
                return 59;
            }
            else if (item[p_Index] == "CaiLiao1")
            {
                return 31;
            }
            else if (item[p_Index] == "CaiLiao2")
            {
                return 32;
            }
            else if (item[p_Index] == "CaiLiao3")
            {
                return 33;
            }
            else if (item[p_Index] == "CaiLiao4")
            {
                return 34;
            }
            else if (item[p_Index] == "CaiLiao5")
            {
                return 35;
            }
            else if (item[p_Index] == "CaiLiao6")
            {
                return 36;
            }
            else if (item[p_Index] == "CaiLiao7")
            {
                return 37;
            }
            else if (item[p_Index] == "CaiLiao8")
            {
                return 38;
            }
            else if (item[p_Index] == "CaiLiao9")
            {
                return 39;
            }
            else if (item[p_Index] == "CaiLiao10")
            {
                return 40;
            }
            else if (item[p_Index] == "CaiLiao11")
            {
                return 41;
            }
            else if (item[p_Index] == "CaiLiao12")
            {
                return 42;
            }
            else if (item[p_Index] == "CaiLiao13")
            {
                return 43;
            }
            else if (item[p_Index] == "CaiLiao14")
            {
                return 44;
            }
            else if (item[p_Index] == "CaiLiao15")
            {
                return 45;
            }
            else if (item[p_Index] == "CaiLiao16")
            {
                return 46;
            }
            else if (item[p_Index] == "CaiLiao17")
            {
                return 47;
            }
            else if (item[p_Index] == "CaiLiao18")
            {
                return 48;
            }
            else if (item[p_Index] == "CaiLiao19")
            {
                return 49;
            }
            else if (item[p_Index] == "CaiLiao20")
            {
                return 50;
            }
            else if (item[p_Index] == "CaiLiao21")
            {
                return 51;
            }
            else if (item[p_Index] == "CaiLiao22")
            {
                return 52;
            }
            else if (item[p_Index] == "CaiLiao23")
            {
                return 53;
            }
            else if (item[p_Index] == "CaiLiao24")
            {
                return 54;
            }
            else if (item[p_Index] == "CaiLiao25")
            {
                return 55;
            }
            else if (item[p_Index] == "CaiLiao26")
            {
                return 56;
            }
            else if (item[p_Index] == "CaiLiao27")
            {
                return 57;
            }
            else if (item[p_Index] == "Hero1")
            {
                return 60;
            }
            else if (item[p_Index] == "Hero2")
            {
                return 61;
            }
            else if (item[p_Index] == "Hero3")
            {
                return 62;
            }
            else if (item[p_Index] == "Hero4")
            {
                return 63;
            }
            else if (item[p_Index] == "Hero5")
            {
                return 64;
            }
            else if (item[p_Index] == "ExpItem1")
            {
                return 65;
            }
            else if (item[p_Index] == "ExpItem2")
            {
                return 66;
            }
            else if (item[p_Index] == "ExpItem3")
            {
                return 67;
            }
            else if (item[p_Index] == "ChangeName1")
            {
                return 68;
            }
            else if (item[p_Index] == "ChangeName2")
            {
                return 69;
            }
            else
            {
                // Unknown names are only logged. No exception is thrown, and execution continues
                // to the shared return of 0.
                Debug.LogError("无法识别的类型:" + item[p_Index]);
            }
        }

        // Reached for empty cells and for unrecognised names, giving key 0 in both cases.
        return 0;
    }

    /// <summary>
    /// Fills the given MarketDef from one row by fixed column position (0 to 15) and returns the
    /// same object, so LoadCsv can pass either a fresh def or one already stored in defs. Every
    /// column follows the same rule: a null or empty cell leaves the matching field as it was. On a
    /// reused def, that field keeps the value from the earlier load. On a new def, it keeps the
    /// type's default.
    /// </summary>
    static MarketDef LoadCustomerDef(Row item, MarketDef p_MarketDef)
    {
        // Fixed to false, so none of the per-column trace logs below run unless this is changed by
        // hand.
        bool isDebug = false;

        // The item list is always replaced, even when column 5 is empty. Reloading a def therefore
        // clears its old items instead of appending to them, and a row with no items ends up with
        // an empty, non-null list.
        p_MarketDef.giveItemInfo = new List<ItemInfo>();
        int Index = 0;

        if (!string.IsNullOrEmpty(item[Index]))
        {
            if (isDebug)
            {
                Debug.LogError(Index + ":" + item[Index] + "    Length:" + item[Index].Length);
            }
            // Column 0 is cleaned the same way as in GetMarketId and written back. If GetMarketId
            // has already run on this row, this step changes nothing.
            item[Index] = item[Index].Replace("\n", string.Empty);
            // This chain must list the same names as GetMarketId. LoadCsv stores new entries under
            // (int)marketID, while it finds existing ones through GetMarketId's number. A reload
            // updates an entry in place only when those two numbers agree for the same name.
            if (item[Index] == "Market0")
            {
                p_MarketDef.marketID = EnumType.MarketID.Market0;
            }
            else if (item[Index] == "Market1")
            {
                p_MarketDef.marketID = EnumType.MarketID.Market1;
            }
            else if (item[Index] == "Market2")
            {
                p_MarketDef.marketID = EnumType.MarketID.Market2;
            }
            else if (item[Index] == "Market3")
            {
                p_MarketDef.marketID = EnumType.MarketID.Market3;
            }
            else if (item[Index] == "Market4")
            {
                p_MarketDef.marketID = EnumType.MarketID.Market4;
            }
            else if (item[Index] == "Market5")
            {
                p_MarketDef.marketID = EnumType.MarketID.Market5;
            }
            else if (item[Index] == "Market6")
            {
                p_MarketDef.marketID = EnumType.MarketID.Market6;
            }
            else if (item[Index] == "MoneySet0")
            {
                p_MarketDef.marketID = EnumType.MarketID.MoneySet0;
            }
            else if (item[Index] == "Market21")
            {
                p_MarketDef.marketID = EnumType.MarketID.Market21;
            }
            else if (item[Index] == "Market31")
            {
                p_MarketDef.marketID = EnumType.MarketID.Market31;
            }
            else if (item[Index] == "Market41")
            {
                p_MarketDef.marketID = EnumType.MarketID.Market41;
            }
            else if (item[Index] == "Market51")
            {
                p_MarketDef.marketID = EnumType.MarketID.Market51;
            }
            else if (item[Index] == "Market61")
            {
                p_MarketDef.marketID = EnumType.MarketID.Market61;
            }
            else if (item[Index] == "Market7")
            {
                p_MarketDef.marketID = EnumType.MarketID.Market7;
            }
            else if (item[Index] == "Market8")
            {
                p_MarketDef.marketID = EnumType.MarketID.Market8;
            }
            else if (item[Index] == "Market9")
            {
                p_MarketDef.marketID = EnumType.MarketID.Market9;
            }
            else if (item[Index] == "Market99")
            {
                p_MarketDef.marketID = EnumType.MarketID.Market99;
            }
            else if (item[Index] == "MarketA")
            {
                p_MarketDef.marketID = EnumType.MarketID.MarketA;
            }
            else if (item[Index] == "MoneySet1")
            {
                p_MarketDef.marketID = EnumType.MarketID.MoneySet1;
            }
            else if (item[Index] == "MoneySet11")
            {
                p_MarketDef.marketID = EnumType.MarketID.MoneySet11;
            }
            else if (item[Index] == "MoneySet2")
            {
                p_MarketDef.marketID = EnumType.MarketID.MoneySet2;
            }
            else if (item[Index] == "MoneySet22")
            {
                p_MarketDef.marketID = EnumType.MarketID.MoneySet22;
            }
            else if (item[Index] == "MoneySet3")
            {
                p_MarketDef.marketID = EnumType.MarketID.MoneySet3;
            }
            else if (item[Index] == "MoneySet33")
            {
                p_MarketDef.marketID = EnumType.MarketID.MoneySet33;
            }
            else if (item[Index] == "WeaponSet1")
            {
                p_MarketDef.marketID = EnumType.MarketID.WeaponSet1;
            }
            else if (item[Index] == "WeaponSet2")
            {
                p_MarketDef.marketID = EnumType.MarketID.WeaponSet2;
            }
            else if (item[Index] == "WeaponSet3")
            {
                p_MarketDef.marketID = EnumType.MarketID.WeaponSet3;
            }
            else if (item[Index] == "MaoXianSet1")
            {
                p_MarketDef.marketID = EnumType.MarketID.MaoXianSet1;
            }
            else if (item[Index] == "MaoXianSet2")
            {
                p_MarketDef.marketID = EnumType.MarketID.MaoXianSet2;
            }
            else if (item[Index] == "MaoXianSet3")
            {
                p_MarketDef.marketID = EnumType.MarketID.MaoXianSet3;
            }
            else if (item[Index] == "MaoXianSet4")
            {
                p_MarketDef.marketID = EnumType.MarketID.MaoXianSet4;
            }
            else if (item[Index] == "CaiLiaoSet1")
            {
                p_MarketDef.marketID = EnumType.MarketID.CaiLiaoSet1;
            }
            else if (item[Index] == "CaiLiaoSet2")
            {
                p_MarketDef.marketID = EnumType.MarketID.CaiLiaoSet2;
            }
            else if (item[Index] == "CaiLiao1")
            {
                p_MarketDef.marketID = EnumType.MarketID.CaiLiao1;
            }
            else if (item[Index] == "CaiLiao2")
            {
                p_MarketDef.marketID = EnumType.MarketID.CaiLiao2;
            }
            else if (item[Index] == "CaiLiao3")
            {
                p_MarketDef.marketID = EnumType.MarketID.CaiLiao3;
            }
            else if (item[Index] == "CaiLiao4")
            {
                p_MarketDef.marketID = EnumType.MarketID.CaiLiao4;
            }
            else if (item[Index] == "CaiLiao5")
            {
                p_MarketDef.marketID = EnumType.MarketID.CaiLiao5;
            }
            else if (item[Index] == "CaiLiao6")
            {
                p_MarketDef.marketID = EnumType.MarketID.CaiLiao6;
            }
            else if (item[Index] == "CaiLiao7")
            {
                p_MarketDef.marketID = EnumType.MarketID.CaiLiao7;
            }
            else if (item[Index] == "CaiLiao8")
            {
                p_MarketDef.marketID = EnumType.MarketID.CaiLiao8;
            }
            else if (item[Index] == "CaiLiao9")
            {
                p_MarketDef.marketID = EnumType.MarketID.CaiLiao9;
            }
            else if (item[Index] == "CaiLiao10")
            {
                p_MarketDef.marketID = EnumType.MarketID.CaiLiao10;
            }
            else if (item[Index] == "CaiLiao11")
            {
                p_MarketDef.marketID = EnumType.MarketID.CaiLiao11;
            }
            else if (item[Index] == "CaiLiao12")
            {
                p_MarketDef.marketID = EnumType.MarketID.CaiLiao12;
            }
            else if (item[Index] == "CaiLiao13")
            {
                p_MarketDef.marketID = EnumType.MarketID.CaiLiao13;
            }
            else if (item[Index] == "CaiLiao14")
            {
                p_MarketDef.marketID = EnumType.MarketID.CaiLiao14;
            }
            else if (item[Index] == "CaiLiao15")
            {
                p_MarketDef.marketID = EnumType.MarketID.CaiLiao15;
            }
            else if (item[Index] == "CaiLiao16")
            {
                p_MarketDef.marketID = EnumType.MarketID.CaiLiao16;
            }
            else if (item[Index] == "CaiLiao17")
            {
                p_MarketDef.marketID = EnumType.MarketID.CaiLiao17;
            }
            else if (item[Index] == "CaiLiao18")
            {
                p_MarketDef.marketID = EnumType.MarketID.CaiLiao18;
            }
            else if (item[Index] == "CaiLiao19")
            {
                p_MarketDef.marketID = EnumType.MarketID.CaiLiao19;
            }
            else if (item[Index] == "CaiLiao20")
            {
                p_MarketDef.marketID = EnumType.MarketID.CaiLiao20;
            }
            else if (item[Index] == "CaiLiao21")
            {
                p_MarketDef.marketID = EnumType.MarketID.CaiLiao21;
            }
            else if (item[Index] == "CaiLiao22")
            {
                p_MarketDef.marketID = EnumType.MarketID.CaiLiao22;
            }
            else if (item[Index] == "CaiLiao23")
            {
                p_MarketDef.marketID = EnumType.MarketID.CaiLiao23;
            }
            else if (item[Index] == "CaiLiao24")
            {
                p_MarketDef.marketID = EnumType.MarketID.CaiLiao24;
            }
            else if (item[Index] == "CaiLiao25")
            {
                p_MarketDef.marketID = EnumType.MarketID.CaiLiao25;
            }
            else if (item[Index] == "CaiLiao26")
            {
                p_MarketDef.marketID = EnumType.MarketID.CaiLiao26;
            }
            else if (item[Index] == "CaiLiao27")
            {
                p_MarketDef.marketID = EnumType.MarketID.CaiLiao27;
            }
            else if (item[Index] == "Hero1")
            {
                p_MarketDef.marketID = EnumType.MarketID.Hero1;
            }
            else if (item[Index] == "Hero2")
            {
                p_MarketDef.marketID = EnumType.MarketID.Hero2;
            }
            else if (item[Index] == "Hero3")
            {
                p_MarketDef.marketID = EnumType.MarketID.Hero3;
            }
            else if (item[Index] == "Hero4")
            {
                p_MarketDef.marketID = EnumType.MarketID.Hero4;
            }
            else if (item[Index] == "Hero5")
            {
                p_MarketDef.marketID = EnumType.MarketID.Hero5;
            }
            else if (item[Index] == "ExpItem1")
            {
                p_MarketDef.marketID = EnumType.MarketID.ExpItem1;
            }
            else if (item[Index] == "ExpItem2")
            {
                p_MarketDef.marketID = EnumType.MarketID.ExpItem2;
            }
            else if (item[Index] == "ExpItem3")
            {
                p_MarketDef.marketID = EnumType.MarketID.ExpItem3;
            }
            else if (item[Index] == "ChangeName1")
            {
                p_MarketDef.marketID = EnumType.MarketID.ChangeName1;
            }
            else if (item[Index] == "ChangeName2")
            {
                p_MarketDef.marketID = EnumType.MarketID.ChangeName2;
            }
            else
            {
                // On an unrecognised name, marketID is left untouched. On a fresh def that is the
                // enum's default value, which then becomes its key in LoadCsv.
                Debug.LogError("无法识别的类型:" + item[Index]);
            }
        }
        else
        {
            if (isDebug)
            {
                Debug.LogError("item [" + Index + "] is null");
            }
        }

        Index = 1;
        // Columns 1 and 2 are compared without stripping line breaks, unlike column 0, so a cell
        // with a trailing newline falls into the error branch.
        if (!string.IsNullOrEmpty(item[Index]))
        {
            if (isDebug)
            {
                Debug.LogError(Index + ":" + item[Index] + "    Length:" + item[Index].Length);
            }

            // Exactly three text tokens are accepted, mapping to MarketType.Money, Gem and
            // TimeGem. Any other text is logged and leaves marketType unchanged.
            if (item[Index] == "现实货币")
            {
                p_MarketDef.marketType = EnumType.MarketType.Money;
            }
            else if (item[Index] == "钻石购买")
            {
                p_MarketDef.marketType = EnumType.MarketType.Gem;
            }
            else if (item[Index] == "限时钻石购买")
            {
                p_MarketDef.marketType = EnumType.MarketType.TimeGem;
            }
            else
            {
                Debug.LogError("无法识别的类型:" + item[Index]);
            }
        }
        else
        {
            if (isDebug)
            {
                Debug.LogError("item [" + Index + "] is null");
            }
        }

        Index = 2;
        if (!string.IsNullOrEmpty(item[Index]))
        {
            if (isDebug)
            {
                Debug.LogError(Index + ":" + item[Index] + "    Length:" + item[Index].Length);
            }

            // Same three-way pattern for the section heading, mapping to MarketTitleType.Gem,
            // TimeGem and Gold.
            if (item[Index] == "钻石专栏")
            {
                p_MarketDef.marketTitleType = EnumType.MarketTitleType.Gem;
            }
            else if (item[Index] == "限时购买专栏")
            {
                p_MarketDef.marketTitleType = EnumType.MarketTitleType.TimeGem;
            }
            else if (item[Index] == "金币专栏")
            {
                p_MarketDef.marketTitleType = EnumType.MarketTitleType.Gold;
            }
            else
            {
                Debug.LogError("无法识别的类型:" + item[Index]);
            }
        }
        else
        {
            if (isDebug)
            {
                Debug.LogError("item [" + Index + "] is null");
            }
        }

        Index = 3;
        if (!string.IsNullOrEmpty(item[Index]))
        {
            if (isDebug)
            {
                Debug.LogError(Index + ":" + item[Index] + "    Length:" + item[Index].Length);
            }

            // int.Parse uses the current culture and throws on non-numeric text or values outside
            // the int range. Nothing here catches that, so one bad cost cell aborts the whole
            // LoadCsv loop.
            p_MarketDef._buyCost = int.Parse(item[Index]);
        }
        else
        {
            if (isDebug)
            {
                Debug.LogError("item [" + Index + "] is null");
            }
        }

        Index = 4;
        if (!string.IsNullOrEmpty(item[Index]))
        {
            if (isDebug)
            {
                Debug.LogError(Index + ":" + item[Index] + "    Length:" + item[Index].Length);
            }

            // Two fixed tokens set oneBuy to true or false. Any other value is logged and keeps
            // the previous flag.
            if (item[Index] == "是")
            {
                p_MarketDef.oneBuy = true;
            }
            else if (item[Index] == "否")
            {
                p_MarketDef.oneBuy = false;
            }
            else
            {
                Debug.LogError("无法识别的类型:" + item[Index]);
            }
        }
        else
        {
            if (isDebug)
            {
                Debug.LogError("item [" + Index + "] is null");
            }
        }

        // Column 5 holds item grants as id-count pairs. '-' ends an id and '`' ends a pair, for
        // example "101-5`102-3".
        Index = 5;
        if (!string.IsNullOrEmpty(item[Index]))
        {
            if (isDebug)
            {
                Debug.LogError(Index + ":" + item[Index] + "    Length:" + item[Index].Length);
            }

            // Parser state carried across characters. tempString collects digits since the last
            // separator, and the id waits until its count arrives.
            string tempString = string.Empty;
            int _giveItemId = 0;
            int _giveItemCount = 0;
            // Trace of "101-5`102-3": '-' sets id 101, '`' adds (101,5), '-' sets id 102, and at
            // the last character the end check adds (102,3). The result is two entries.
            for (int i = 0; i < item[Index].Length; ++i)
            {
                if (item[Index][i] == '-')
                {
                    if (isDebug)
                    {
                        Debug.LogError("给予的道具ID:" + tempString);
                    }

                    // Because '-' is the separator, a negative id cannot be written. Two
                    // separators in a row leave tempString empty, and int.Parse throws on it.
                    _giveItemId = int.Parse(tempString);
                    tempString = string.Empty;

                }
                else if (item[Index][i] == '`')
                {
                    if (isDebug)
                    {
                        Debug.LogError("给予的道具数量:" + tempString);
                    }
                    // The id and count are reset after each add. A pair written without a '-' part
                    // is therefore added with id 0.
                    _giveItemCount = int.Parse(tempString);

                    p_MarketDef.giveItemInfo.Add(new ItemInfo(_giveItemId, _giveItemCount, true));

                    _giveItemId = 0;
                    _giveItemCount = 0;
                    tempString = string.Empty;
                }
                else
                {
                    tempString += item[Index][i];
                }

                // Flushes a final pair that has no closing '`'. When the text does end in '`',
                // tempString is already empty here, so no pair is added twice. A string ending in
                // '-' adds nothing for that last id.
                if (i == (item[Index].Length - 1) && !string.IsNullOrEmpty(tempString))
                {
                    if (isDebug)
                    {
                        Debug.LogError("给予的道具数量:" + tempString);
                    }
                    _giveItemCount = int.Parse(tempString);

                    p_MarketDef.giveItemInfo.Add(new ItemInfo(_giveItemId, _giveItemCount, true));

                    _giveItemId = 0;
                    _giveItemCount = 0;
                    tempString = string.Empty;
                }
            }

        }
        else
        {
            if (isDebug)
            {
                Debug.LogError("item [" + Index + "] is null");
            }
        }

        Index = 6;
        if (!string.IsNullOrEmpty(item[Index]))
        {
            if (isDebug)
            {
                Debug.LogError(Index + ":" + item[Index] + "    Length:" + item[Index].Length);
            }

            // Columns 6, 7 and 8 are copied verbatim into shuoming, iconTitle and titleText, with
            // no trimming and no newline stripping.
            p_MarketDef.shuoming = item[Index];
        }
        else
        {
            if (isDebug)
            {
                Debug.LogError("item [" + Index + "] is null");
            }
        }

        Index = 7;
        if (!string.IsNullOrEmpty(item[Index]))
        {
            if (isDebug)
            {
                Debug.LogError(Index + ":" + item[Index] + "    Length:" + item[Index].Length);
            }

            p_MarketDef.iconTitle = item[Index];
        }
        else
        {
            if (isDebug)
            {
                Debug.LogError("item [" + Index + "] is null");
            }
        }

        Index = 8;
        if (!string.IsNullOrEmpty(item[Index]))
        {
            if (isDebug)
            {
                Debug.LogError(Index + ":" + item[Index] + "    Length:" + item[Index].Length);
            }

            p_MarketDef.titleText = item[Index];
        }
        else
        {
            if (isDebug)
            {
                Debug.LogError("item [" + Index + "] is null");
            }
        }

        Index = 9;
        if (!string.IsNullOrEmpty(item[Index]))
        {
            if (isDebug)
            {
                Debug.LogError(Index + ":" + item[Index] + "    Length:" + item[Index].Length);
            }

            // Width and height, like cost, are parsed with the current culture and throw on bad
            // input.
            p_MarketDef.fixWidth = int.Parse(item[Index]);
        }
        else
        {
            if (isDebug)
            {
                Debug.LogError("item [" + Index + "] is null");
            }
        }

        Index = 10;
        if (!string.IsNullOrEmpty(item[Index]))
        {
            if (isDebug)
            {
                Debug.LogError(Index + ":" + item[Index] + "    Length:" + item[Index].Length);
            }

            p_MarketDef.fixHeight = int.Parse(item[Index]);
        }
        else
        {
            if (isDebug)
            {
                Debug.LogError("item [" + Index + "] is null");
            }
        }

        Index = 11;
        if (!string.IsNullOrEmpty(item[Index]))
        {
            if (isDebug)
            {
                Debug.LogError(Index + ":" + item[Index] + "    Length:" + item[Index].Length);
            }

            // Offsets use the invariant culture, so '.' is always the decimal separator, whatever
            // the device locale. A value such as "1,5" does not parse as 1.5.
            p_MarketDef.fixX = float.Parse(item[Index], CultureInfo.InvariantCulture);
        }
        else
        {
            if (isDebug)
            {
                Debug.LogError("item [" + Index + "] is null");
            }
        }

        Index = 12;
        if (!string.IsNullOrEmpty(item[Index]))
        {
            if (isDebug)
            {
                Debug.LogError(Index + ":" + item[Index] + "    Length:" + item[Index].Length);
            }

            p_MarketDef.fixY = float.Parse(item[Index], CultureInfo.InvariantCulture);
        }
        else
        {
            if (isDebug)
            {
                Debug.LogError("item [" + Index + "] is null");
            }
        }

        Index = 13;
        if (!string.IsNullOrEmpty(item[Index]))
        {
            if (isDebug)
            {
                Debug.LogError(Index + ":" + item[Index] + "    Length:" + item[Index].Length);
            }

            // The unlock level is stored as a plain int; no range is enforced here.
            p_MarketDef.unlockLevel = int.Parse(item[Index]);
        }
        else
        {
            if (isDebug)
            {
                Debug.LogError("item [" + Index + "] is null");
            }
        }

        Index = 14;
        if (!string.IsNullOrEmpty(item[Index]))
        {
            if (isDebug)
            {
                Debug.LogError(Index + ":" + item[Index] + "    Length:" + item[Index].Length);
            }

            // Columns 14 and 15 are stored as raw strings for later lookup elsewhere.
            p_MarketDef.targetPhoneType = item[Index];
        }
        else
        {
            if (isDebug)
            {
                Debug.LogError("item [" + Index + "] is null");
            }
        }

        Index = 15;
        if (!string.IsNullOrEmpty(item[Index]))
        {
            if (isDebug)
            {
                Debug.LogError(Index + ":" + item[Index] + "    Length:" + item[Index].Length);
            }

            p_MarketDef.spriteName = item[Index];
        }
        else
        {
            if (isDebug)
            {
                Debug.LogError("item [" + Index + "] is null");
            }
        }


        // Returns the same reference it was given. Callers may ignore the return value, as LoadCsv
        // does.
        return p_MarketDef;
    }

    /// <summary>
    /// Fills or refreshes defs from the config table for the given language. The rows must already
    /// be loaded into ConfigDataConllection.configs before this is called.
    /// </summary>
    public static void LoadCsv(string p_LanguageState)
    {
        // Only the base "MarketConfig" key is checked. When it is absent, the method logs and
        // returns without creating or changing defs, so on a first call defs stays null and
        // GetDefinition reports every id as missing.
        if (!ConfigDataConllection.configs.ContainsKey("MarketConfig"))
        {
            Debug.LogError("Can not find MarketConfig !!");
            Load();
            return;
        }

        TableData table = null;
        // Only "english", "japan" and "korean" pick a localised table. Any other value, including
        // an empty string, uses the base table.
        if (p_LanguageState == "english")
        {
            table = ConfigDataConllection.configs["MarketConfig-english"];
        }
        else if (p_LanguageState == "japan")
        {
            table = ConfigDataConllection.configs["MarketConfig-japan"];
        }
        else if (p_LanguageState == "korean")
        {
            table = ConfigDataConllection.configs["MarketConfig-korean"];
        }
        else
        {
            table = ConfigDataConllection.configs["MarketConfig"];
        }

        MarketDef def = null;
        // Created once and kept, so a second call with another language reuses the existing
        // MarketDef objects rather than starting over.
        if (defs == null)
        {
            defs = new Dictionary<int, MarketDef>();
        }

        int defId = 0;

        // Rows are read from index 0 up to table.length - 2, so the row at index length - 1 is not
        // passed to the parsers.
        for (int i = 0; i < table.length - 1; ++i)
        {
            // GetMarketId runs first and cleans column 0 in the row. Empty or unknown names come
            // back as 0 and so match an entry already stored under 0.
            defId = GetMarketId(table[i], 0);
            if (defs.ContainsKey(defId))
            {
                // An existing entry is overwritten field by field. Empty cells keep that entry's
                // earlier values, and its item list is rebuilt from this row.
                LoadCustomerDef(table[i], defs[defId]);
            }
            else
            {
                // A new def is keyed by its parsed marketID, not by defId. Both must agree, or a
                // later reload will create a second entry under defId instead of updating this
                // one.
                def = new MarketDef();
                LoadCustomerDef(table[i], def);

                if (def != null)
                {
                    // Reached only when defId was not found but marketID's key is already taken.
                    // In that case the new row is logged and dropped, and the first entry is kept.
                    if (defs.ContainsKey((int)def.marketID))
                    {
                        Debug.LogError("有相同的Key" + def.marketID);
                    }
                    else
                    {
                        defs.Add((int)def.marketID, def);
                    }
                }
            }
        }
    }

    public static void Load()
    {
    }

    /// <summary>
    /// 获取MarketDef
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static MarketDef GetDefinition(int id)
    {
        // Lazy first load, using the stored language preference. PlayerPrefs.GetString returns an
        // empty string when the key is unset, which selects the base table.
        if (defs == null)
        {
            LoadCsv(PlayerPrefs.GetString("languageState"));
        }

        // defs can still be null here when the config was missing. Both that case and an unknown
        // id log and return null, so callers must check for null.
        if (defs == null || !defs.ContainsKey(id))
        {
            Debug.LogError("can not find id :" + id);
            return null;
        }

        // Returns the shared cached instance, not a copy. Changes made by a caller, or by a later
        // reload, are visible everywhere.
        return defs[id];
    }



}
