/// <summary>
/// Two kinds coded 0 and 1, with Connection as the zero default.
/// </summary>
public enum ConnectionType
{
    Connection = 0,
    ModifyNode = 1,
}
