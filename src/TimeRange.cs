/// <summary>
/// 事件可发生的时间段（小时，含首尾）
/// </summary>
public class TimeRange
{
    public int startHour;
    public int endHour;

    public TimeRange(int p_StartHour, int p_EndHour)
    {
        startHour = p_StartHour;
        endHour = p_EndHour;
    }

    public bool InRange(int p_Hour)
    {
        // Both ends count, so with a range of 9 to 17, hours 9 and 17 pass and 18 fails.
        return p_Hour >= startHour && p_Hour <= endHour;
    }
}
