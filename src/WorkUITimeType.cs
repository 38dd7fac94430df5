/// <summary>
/// Duration choices; halfHour and thirtyMin share value 0 and compare equal.
/// </summary>
public enum WorkUITimeType
{
    thirtyMin = 0,
    halfHour = thirtyMin, //同 thirtyMin
    oneHour = 1,
    fourHour = 2,
    eightHour = 3,
}
