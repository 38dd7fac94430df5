/// <summary>
/// Pairs an object id with a count. When needChangeSeed is set, _num keeps the count plus
/// GameSetting.randomSeed and num converts in both directions. The constructor stores objectNum
/// into _num unchanged.
/// </summary>
public class ItemInfo
{
    public int objectID;

    public bool needChangeSeed = false;
    public int _num;

    public ItemInfo(int id, int objectNum = 1,bool p_NeedChangeSeed = false)
    {
        objectID = id;
        _num = objectNum;
        needChangeSeed = p_NeedChangeSeed;
    }
    public int num
    {
        get
        {
            if(needChangeSeed)
            {
                return _num - GameSetting.randomSeed;
            }
            else
            {
                return _num;
            }
        }
        set
        {
            if(needChangeSeed)
            {
                _num = value+GameSetting.randomSeed;
            }
            else
            {
                _num = value;
            }
        }
    }
}
