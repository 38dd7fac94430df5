// Stand-in for the UC (九游) channel SDK: SDKUnityCore, SDKUnityProtocolKeys and its MiniJSON (UCMiniJSON.Json).
// There is no channel behind it: init and exit do nothing, and pay never pays (no success message is ever sent).
using System.Text.Json;

public class SDKUnityCore
{
    public static void init(string json) { }
    public static void pay(string json) { UnityEngine.Debug.Log("UC pay: not paid"); }
    public static void exitSDK() { }
}

public class SDKUnityProtocolKeys
{
    public const string APP_ID = "appId";
    public const string APP_KEY = "appKey";
    public const string CP_ORDER_ID = "cpOrderId";
    public const string APP_NAME = "appName";
    public const string PRODUCT_NAME = "productName";
    public const string AMOUNT = "amount";
    public const string NOTIFY_URL = "notifyUrl";
    public const string PAY_CODE = "payCode";
}

namespace UCMiniJSON
{
    public static class Json
    {
        public static string Serialize(object obj) { return JsonSerializer.Serialize(obj); }
    }
}
