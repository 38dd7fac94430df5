/// <summary>
/// Three cost-rate states with fixed values 0 to 2, Normal being the default zero value.
/// </summary>
public enum ItemCostRateState
{
    Normal = 0,
    Up = 1,
    Down = 2,
}
