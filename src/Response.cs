/// <summary>
/// Keys for SDK callback messages: listener types 100, 101 and 102 mark init, pay and exit, and the
/// strings name reply fields such as code, status and tradeId.
/// </summary>
public class Response 
{
	public static long LISTENER_TYPE_INIT = 100;
	public static long LISTENER_TYPE_PAY = 101;
	public static long LISTENER_TYPE_EXIT = 102;
	
	public static string CODE = "code";
	public static string STATUS = "status";
	public static string MESSAGE = "message";
	public static string TYPE = "type";
	public static string DATA = "data";
	public static string TRADEID = "tradeId";
}
