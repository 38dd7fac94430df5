/*
 * Builds the static item table from a loaded spreadsheet, picking a language variant of it, and
 * registers crafting formulas as a side effect. LoadCsv walks the rows, reads each row's id with
 * GetCsvtId, and has LoadCustomerDef fill either the existing ItemDef for that id or a new one. A
 * new one is added to defs and, when its type is Accessory, to shizhuangList. LoadCustomerDef
 * passes any row with three positive recipe columns to ApplyCreateList, which creates
 * ItemFormulaConfig's dictionary on first use and adds one formula keyed by the item id.
 * GetDefinition serves lookups afterwards, so LoadCsv must have run before it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemConfig{
    /// <summary>
    /// All loaded definitions keyed by the id in column 0. Null until LoadCsv first gets past its
    /// table check, then kept across calls so that a second load updates the same objects.
    /// </summary>
    public static Dictionary<int,ItemDef> defs;

    /// <summary>
    /// Definitions whose type column gave Accessory, in row order; entries are added only when a
    /// def is first created.
    /// </summary>
    public static List<ItemDef> shizhuangList;


    public static string AccessoryState_SaveKey = "AccessoryState";
    public static string HeroUseAccessory_SaveKey = "HeroUseAccessory";
	/// <summary>
	/// Merges the chosen table's rows into defs. Calling it again, for instance after a language
	/// change, reuses each existing ItemDef object, so references held elsewhere see the new text;
	/// a cell left empty in the new table keeps the value from the earlier load. Any language value
	/// other than the three matched ones, including null, selects the base table.
	/// </summary>
	public static void LoadCsv (string p_LanguageState)
	{
        // Only the base table's presence is checked; a language table is indexed directly below,
        // so its key must be registered as well or the dictionary lookup throws. If the base table
        // is missing, the method returns before reading and defs stays as it was, possibly null.
        if (!ConfigDataConllection.configs.ContainsKey("ItemConfig"))
        {
            Debug.LogError("Can not find ItemConfig !!"); Load();
            return;
        }
        TableData item = null;
        if (p_LanguageState == "english")
        {
             item = ConfigDataConllection.configs["ItemConfig-english"];
        }
        else if (p_LanguageState == "japan")
        {
            item = ConfigDataConllection.configs["ItemConfig-japan"];
        }
        else if (p_LanguageState == "korean")
        {
            item = ConfigDataConllection.configs["ItemConfig-korean"];
        }
        else
        {
            item = ConfigDataConllection.configs["ItemConfig"];
        }
        ItemDef def = null;
        // Both collections are created only when null so repeated loads merge into them.
        if(defs == null)
        {
            defs = new Dictionary<int, ItemDef>();
        }
        if(shizhuangList == null)
        {
            shizhuangList = new List<ItemDef>();
        }
        int csvtId = 0;

        for (int i = 0; i < item.length-1 ; i++)
        {
            // The id is parsed first only to choose between updating and creating; an empty id
            // cell logs and yields 0, which is then used as the lookup key.
            csvtId = GetCsvtId(item[i], 0);
            if (defs.ContainsKey(csvtId))
            {
                // Existing entry: its fields are overwritten in place, and shizhuangList is not
                // touched on this path.
                LoadCustomerDef(item[i], defs[csvtId]);
            }
            else
            {
                // New entry: it is keyed by the id LoadCustomerDef parses from column 0, which
                // matches csvtId whenever that cell holds a number.
                def = new ItemDef();
                LoadCustomerDef(item[i], def);

                if (def != null)
                {
                    if (defs.ContainsKey(def.id))
                    {
                        Debug.LogError("有相同的Key" + def.id);
                    }
                    else 
                    {
                        defs.Add(def.id,def);
                    }
                    if(def.itemType == EnumType.ItemType.Accessory)
                    {
                        // Membership is checked by reference, so the same ItemDef object is never
                        // listed twice.
                        if (!shizhuangList.Contains(def))
                        {
                            shizhuangList.Add(def);
                        }
                    }
                }

            }


        }
	}


    /// <summary>
    /// Parses the cell at p_Index as an int. int.Parse throws FormatException for text such as
    /// "12a" and OverflowException beyond the int range, which ends the whole LoadCsv; an empty or
    /// null cell logs and returns 0.
    /// </summary>
    static int GetCsvtId(Row item, int p_Index)
    {
        if (!string.IsNullOrEmpty(item[p_Index]))
        {
            return int.Parse(item[p_Index]);

        }
        else
        {
            Debug.LogError("获取ID出错");
            return 0;
        }
    }

    /// <summary>
    /// Copies columns 0 to 18 of one row into p_ItemDef, each at a fixed index. For every column
    /// but 18, an empty cell leaves the field unchanged, keeping either the ItemDef's initial value
    /// or what an earlier load stored. Numeric columns go through int.Parse, so a non-numeric cell
    /// throws out of LoadCsv.
    /// </summary>
    static void LoadCustomerDef(Row item, ItemDef p_ItemDef)
    {
        bool isDebug = false;

        int index = 0;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (isDebug)
            {
                Debug.LogError(index.ToString() + ":" + item[index] + "    Length:" + item[index].Length);
            }
            p_ItemDef.id = int.Parse(item[index]);
        }
        else
        {
            if (isDebug)
            {
                Debug.LogError("item [" + index.ToString() + "] is null");
            }
        }

        index = 1;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (isDebug)
            {
                Debug.LogError(index.ToString() + ":" + item[index] + "    Length:" + item[index].Length);
            }
            p_ItemDef.itemName = item[index];
        }
        else
        {
            if (isDebug)
            {
                Debug.LogError("item [" + index.ToString() + "] is null");
            }
        }

        index = 2;
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (isDebug)
            {
                Debug.LogError(index.ToString() + ":" + item[index] + "    Length:" + item[index].Length);
            }
            // Line breaks and spaces are stripped before matching, and the cleaned text is written
            // back into the row itself, so later readers of this Row see it without them.
            item[index] = item[index].Replace("\n", string.Empty);
            item[index] = item[index].Replace(" ", string.Empty);
            // An unrecognised label only logs; itemType keeps its previous value.
            if (item[index] == "武器")
            {
                p_ItemDef.itemType = EnumType.ItemType.WuQi;
            }
            else if (item[index] == "防具")
            {
                p_ItemDef.itemType = EnumType.ItemType.FangJu;
            }
            else if (item[index] == "道具")
            {
                p_ItemDef.itemType = EnumType.ItemType.FuZhu;
            }
            else if (item[index] == "材料")
            {
                p_ItemDef.itemType = EnumType.ItemType.CaiLiao;
            }
            else if (item[index] == "模具")
            {
                p_ItemDef.itemType = EnumType.ItemType.Moju;
            }
            else if (item[index] == "剧情")
            {
                p_ItemDef.itemType = EnumType.ItemType.Juqing;
            }
            else if (item[index] == "信件")
            {
                p_ItemDef.itemType = EnumType.ItemType.Letter;
            }
            else if (item[index] == "时装")
            {
                p_ItemDef.itemType = EnumType.ItemType.Accessory;
            }
            else if (item[index] == "仓库")
            {
                p_ItemDef.itemType = EnumType.ItemType.Cangku;
            }
            else
            {
                Debug.LogError("无法识别的类型：" + item[index]);
            }

        }
        else
        {
            if (isDebug)
            {
                Debug.LogError("item [" + index.ToString() + "] is null");
            }
        }

        index = 3;                               //颜值
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (isDebug)
            {
                Debug.LogError(index.ToString() + ":" + item[index] + "    Length:" + item[index].Length);
            }
            p_ItemDef._itemYanzhi = int.Parse(item[index]);
        }
        else
        {
            if (isDebug)
            {
                Debug.LogError("item [" + index.ToString() + "] is null");
            }
        }


        index = 4;                           //幸运
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (isDebug)
            {
                Debug.LogError(index.ToString() + ":" + item[index] + "    Length:" + item[index].Length);
            }
            p_ItemDef._itemLuck = int.Parse(item[index]);
        }
        else
        {
            if (isDebug)
            {
                Debug.LogError("item [" + index.ToString() + "] is null");
            }
        }


        index = 5;                      //笔力
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (isDebug)
            {
                Debug.LogError(index.ToString() + ":" + item[index] + "    Length:" + item[index].Length);
            }
            p_ItemDef._itemBili = int.Parse(item[index]);
        }
        else
        {
            if (isDebug)
            {
                Debug.LogError("item [" + index.ToString() + "] is null");
            }
        }


        index = 6;                      //急智
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (isDebug)
            {
                Debug.LogError(index.ToString() + ":" + item[index] + "    Length:" + item[index].Length);
            }
            p_ItemDef._itemJizhi = int.Parse(item[index]);
        }
        else
        {
            if (isDebug)
            {
                Debug.LogError("item [" + index.ToString() + "] is null");
            }
        }

        index = 7;                                     //走位
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (isDebug)
            {
                Debug.LogError(index.ToString() + ":" + item[index] + "    Length:" + item[index].Length);
            }
            p_ItemDef._itemZouwei = int.Parse(item[index]);
        }
        else
        {
            if (isDebug)
            {
                Debug.LogError("item [" + index.ToString() + "] is null");
            }
        }


        index = 8;                                  //脾气
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (isDebug)
            {
                Debug.LogError(index.ToString() + ":" + item[index] + "    Length:" + item[index].Length);
            }
            p_ItemDef._itemPiqi = int.Parse(item[index]);
        }
        else
        {
            if (isDebug)
            {
                Debug.LogError("item [" + index.ToString() + "] is null");
            }
        }

        index = 9;                                  //制作时间
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (isDebug)
            {
                Debug.LogError(index.ToString() + ":" + item[index] + "    Length:" + item[index].Length);
            }
            p_ItemDef._createTime = int.Parse(item[index]);
        }
        else
        {
            if (isDebug)
            {
                Debug.LogError("item [" + index.ToString() + "] is null");
            }
        }

        index = 10;                                  //制作物品花费
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (isDebug)
            {
                Debug.LogError(index.ToString() + ":" + item[index] + "    Length:" + item[index].Length);
            }
            p_ItemDef.o_itemCost = int.Parse(item[index]);
        }
        else
        {
            if (isDebug)
            {
                Debug.LogError("item [" + index.ToString() + "] is null");
            }
        }

        index = 11;                                   //制作类型      铁匠或者炼金
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (isDebug)
            {
                Debug.LogError(index.ToString() + ":" + item[index] + "    Length:" + item[index].Length);
            }
            // Unlike column 2, this cell is compared without stripping spaces or line breaks, so a
            // trailing space lands in the error branch, which logs and sets true.
            if (item[index] == "铁匠")
            {
                p_ItemDef.itemCreateTypeIsTieJiang = true;
            }
            else if(item[index] == "炼金")
            {
                p_ItemDef.itemCreateTypeIsTieJiang = false;
            }
            else
            {
                Debug.LogError("数据读取出错:"+item[index]);
                p_ItemDef.itemCreateTypeIsTieJiang = true;
                
            }
        }
        else
        {
            if (isDebug)
            {
                Debug.LogError("item [" + index.ToString() + "] is null");
            }
        }

        index = 12;                                  //产出配方        传入配方ID1
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (isDebug)
            {
                Debug.LogError(index.ToString() + ":" + item[index] + "    Length:" + item[index].Length);
            }
            // A value of 0 or less in any of the three recipe columns means no formula is
            // registered; see the check at the end of this method.
            p_ItemDef.peifang1 = int.Parse(item[index]);
        }
        else
        {
            if (isDebug)
            {
                Debug.LogError("item [" + index.ToString() + "] is null");
            }
        }

        index = 13;                                      //产出配方        传入配方ID2
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (isDebug)
            {
                Debug.LogError(index.ToString() + ":" + item[index] + "    Length:" + item[index].Length);
            }
            p_ItemDef.peifang2 = int.Parse(item[index]);
        }
        else
        {
            if (isDebug)
            {
                Debug.LogError("item [" + index.ToString() + "] is null");
            }
        }

        index = 14;                                        //产出配方        传入配方ID3
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (isDebug)
            {
                Debug.LogError(index.ToString() + ":" + item[index] + "    Length:" + item[index].Length);
            }
            p_ItemDef.peifang3 = int.Parse(item[index]);
        }
        else
        {
            if (isDebug)
            {
                Debug.LogError("item [" + index.ToString() + "] is null");
            }
        }

        index = 15;                                        //适配类型
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (isDebug)
            {
                Debug.LogError(index.ToString() + ":" + item[index] + "    Length:" + item[index].Length);
            }
            p_ItemDef.shipeiType = item[index];
        }
        else
        {
            if (isDebug)
            {
                Debug.LogError("item [" + index.ToString() + "] is null");
            }
        }

        index = 16;                                        //物品Sprite名称
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (isDebug)
            {
                Debug.LogError(index.ToString() + ":" + item[index] + "    Length:" + item[index].Length);
            }
            p_ItemDef.spriteName = item[index];
        }
        else
        {
            if (isDebug)
            {
                Debug.LogError("item [" + index.ToString() + "] is null");
            }
        }


        index = 17;                                        //物品的说明
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (isDebug)
            {
                Debug.LogError(index.ToString() + ":" + item[index] + "    Length:" + item[index].Length);
            }
            p_ItemDef.shuoming = item[index];
        }
        else
        {
            if (isDebug)
            {
                Debug.LogError("item [" + index.ToString() + "] is null");
            }
        }

        index = 18; //武器攻击特效
        if (!string.IsNullOrEmpty(item[index]))
        {
            if (isDebug)
            {
                Debug.LogError(index.ToString() + ":" + item[index] + "    Length:" + item[index].Length);
            }
            // Matched case-sensitively against the EffectControllerType names.
            if(item[index] == "HitFire")
            {
                p_ItemDef.hitEffect = EffectController.EffectControllerType.HitFire;
            }
            else if (item[index] == "EleA")
            {
                p_ItemDef.hitEffect = EffectController.EffectControllerType.EleA;
            }
            else if (item[index] == "FireA")
            {
                p_ItemDef.hitEffect = EffectController.EffectControllerType.FireA;
            }
            else if (item[index] == "FireABlue")
            {
                p_ItemDef.hitEffect = EffectController.EffectControllerType.FireABlue;
            }
            else if (item[index] == "FireAGreen")
            {
                p_ItemDef.hitEffect = EffectController.EffectControllerType.FireAGreen;
            }
            else if (item[index] == "FireAYellow")
            {
                p_ItemDef.hitEffect = EffectController.EffectControllerType.FireAYellow;
            }
            else if (item[index] == "IceA")
            {
                p_ItemDef.hitEffect = EffectController.EffectControllerType.IceA;
            }
            else if (item[index] == "LightA")
            {
                p_ItemDef.hitEffect = EffectController.EffectControllerType.LightA;
            }
            else if (item[index] == "LightB")
            {
                p_ItemDef.hitEffect = EffectController.EffectControllerType.LightB;
            }
            else if (item[index] == "MiscA")
            {
                p_ItemDef.hitEffect = EffectController.EffectControllerType.MiscA;
            }
            else if (item[index] == "MiscC")
            {
                p_ItemDef.hitEffect = EffectController.EffectControllerType.MiscC;
            }
            else if (item[index] == "Smoke")
            {
                p_ItemDef.hitEffect = EffectController.EffectControllerType.Smoke;

            }
            else
            {
                Debug.LogError("无法识别的特效类型 ：" + item[index]);
                p_ItemDef.hitEffect = EffectController.EffectControllerType.HitFire;
            }
        }
        else
        {
            // Unlike the other columns, an empty cell here overwrites the field with HitFire
            // instead of keeping a previous value.
            p_ItemDef.hitEffect = EffectController.EffectControllerType.HitFire;
            if (isDebug)
            {
                Debug.LogError("item [" + index.ToString() + "] is null");
            }
        }



        // A formula is registered only when all three recipe ids are positive. Example: item 5
        // with recipe ids 101, 102 and 103 gets formula key "5" listing those three ids. On a
        // reload the key already exists, so ItemFormulaConfig is left unchanged.
        if(p_ItemDef.peifang1 >0 && p_ItemDef.peifang2 > 0 && p_ItemDef.peifang3 >0 )
        {
            ApplyCreateList(p_ItemDef, p_ItemDef.peifang1, p_ItemDef.peifang2, p_ItemDef.peifang3);
        }







    }


    public static void InitItemFormula()
    {
    }


    /// <summary>
    /// Wraps the three ids in ItemInfo objects in slot order and adds them as one formula unless
    /// its key is already present, so the first registration for a key wins. createListKey is set
    /// only when this call added the formula.
    /// </summary>
    public static void ApplyCreateList(ItemDef p_ItemDef, int p_Cailiao1, int p_Cailiao2, int p_Cailiao3)
    {
        ItemInfo[] items = new ItemInfo[3];
        string key = string.Empty;

        // ItemFormulaConfig.defs is created here on first use, so item loading does not depend on
        // ItemFormulaConfig.Load having run; calling that Load later replaces the dictionary and
        // drops these formulas.
        if (ItemFormulaConfig.defs == null)
        {
            ItemFormulaConfig.Load();
        }

        items[0] = new ItemInfo(p_Cailiao1, 1, false);
        items[1] = new ItemInfo(p_Cailiao2, 1, false);
        items[2] = new ItemInfo(p_Cailiao3, 1, false);

        
        if(p_ItemDef == null)
        {
            // A null def goes under the fixed key "garbage", which FormulaKeyTransformItemID maps
            // to target id 9999.
            key = "garbage";
            if (!ItemFormulaConfig.defs.ContainsKey(key))
            {
                ItemFormulaConfig.AddFormula(key, items);
            }

            return;
        }
        // The key is the id's decimal text, e.g. 5 becomes "5", which FormulaKeyTransformItemID
        // turns back into 5 as the formula's targetItemId.
        key = p_ItemDef.id.ToString();

        if (!ItemFormulaConfig.defs.ContainsKey(key))
        {
            ItemFormulaConfig.AddFormula(key, items);
            p_ItemDef.createListKey = key;


        }




    }


    public static void Load()
    {
        
    }

	/// <summary>
	/// Gets the definition.
	/// </summary>
	/// <returns>The definition.</returns>
	/// <param name="id">Identifier.</param>
    public static ItemDef GetDefinition(int id)
    {
        // defs must already exist, so LoadCsv has to have got past its table check. An unknown id
        // logs and returns null, and callers that read itemName straight from the result, such as
        // GetItemLinkWepon and ItemInfoListener, need the id to be present.
        if (!defs.ContainsKey(id))
        {            
            Debug.LogError("can not find id :" + id);
            return null;
        }

        return defs[id];
    }
}
