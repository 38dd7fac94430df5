// Stand-in for the ReYun TrackingIO analytics SDK: records nothing.
public class ReYunTrack
{
    public static readonly ReYunTrack Instance = new ReYunTrack();

    public void Track_SetPaymentStart(string transactionId, string paymentType, string currencyType, float currencyAmount) { }
    public void Track_SetPayment(string transactionId, string paymentType, string currencyType, float currencyAmount) { }
}
