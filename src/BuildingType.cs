/// <summary>
/// Building kinds coded 0 to 13, with None as the zero default.
/// </summary>
public enum BuildingType
{
    None = 0,
    Shop = 1,
    Tiejiang = 2,
    Lianjin = 3,
    Furnace = 4,
    Pot = 5,
    Hotel = 6,
    Mine = 7,
    Forest = 8,
    Dilao = 9,
    Home = 10,
    Market = 11,
    Library = 12,
    Create = 13,
}
