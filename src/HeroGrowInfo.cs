/// <summary>
/// 英雄初始属性与成长属性,带随机种子偏移,读取用不带下划线的属性
/// </summary>
public class HeroGrowInfo
{
    /// <summary>
    /// Raw values as HeroConfig parsed them; game code is meant to read the derived properties
    /// below.
    /// </summary>
    public int _defaultYanzhi;
    public int _growYanzhi;
    public int _defaultHaoyun;
    public int _growHaoyun;
    public int _defaultBili;
    public int _growBili;
    public int _defaultJizhi;
    public int _growJizhi;
    public int _defaultZouwei;
    public int _growZouwei;
    public int _defaultPiqi;
    public int _growPiqi;

    /// <summary>
    /// Each getter subtracts GameSetting.randomSeed at read time, so every result follows the
    /// current seed; with _defaultYanzhi 115 and seed 100 the property reads 15.
    /// </summary>
    public int defaultYanzhi { get { return _defaultYanzhi - GameSetting.randomSeed; } }
    public int growYanzhi { get { return _growYanzhi - GameSetting.randomSeed; } }
    public int defaultHaoyun { get { return _defaultHaoyun - GameSetting.randomSeed; } }
    public int growHaoyun { get { return _growHaoyun - GameSetting.randomSeed; } }
    public int defaultBili { get { return _defaultBili - GameSetting.randomSeed; } }
    public int growBili { get { return _growBili - GameSetting.randomSeed; } }
    public int defaultJizhi { get { return _defaultJizhi - GameSetting.randomSeed; } }
    public int growJizhi { get { return _growJizhi - GameSetting.randomSeed; } }
    public int defaultZouwei { get { return _defaultZouwei - GameSetting.randomSeed; } }
    public int growZouwei { get { return _growZouwei - GameSetting.randomSeed; } }
    public int defaultPiqi { get { return _defaultPiqi - GameSetting.randomSeed; } }
    public int growPiqi { get { return _growPiqi - GameSetting.randomSeed; } }
}
