/// <summary>
/// Four languages with fixed values 0 to 3, Chinese being the default zero value.
/// </summary>
public enum LanguageType
{
    Chinese = 0,
    English = 1,
    Japanese = 2,
    Korean = 3,
}
