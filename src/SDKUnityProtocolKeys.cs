/// <summary>
/// String keys naming the payment order fields sent through the SDK bridge, such as the notify URL,
/// app and user IDs, order amount, product name, pay code and app key.
/// </summary>
public class SDKUnityProtocolKeys {

	public static string NOTIFY_URL = "notify_url";
	public static string APP_NAME = "app_name";
	public static string ATTACH_INFO = "attach_info";
	public static string CP_ORDER_ID = "cp_order_id";
	public static string CHANNEL_ID = "channel_id";
	public static string APP_ID = "app_id";
	public static string USER_ID = "user_id";
	public static string AMOUNT = "order_amount";
	public static string PRODUCT_NAME = "product_name";
	public static string BIZ_ID = "biz_id";
	public static string ORIGINAL_PACKNAME = "original_packname";
	public static string PAY_CODE = "pay_code";

	public static string APP_KEY = "app_key";
}
