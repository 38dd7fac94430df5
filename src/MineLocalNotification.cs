/*
 * Gathers static notification entry points that take a title, message, integer added time,
 * daily-repeat flag and integer type, or an integer removal type. They sit beside a static list of
 * notification records and static message text fields shared by every instance. The instance side
 * adds Unity hooks for Awake, Update, application pause and quit, plus private reset and clean
 * methods.
 */
using UnityEngine;
using System.Collections.Generic;

using System;

public class MineLocalNotification : MonoBehaviour
{

	#region 通知消息队列
	/// <summary>
	/// Static, so one list is shared across all instances; it is null until assigned.
	/// </summary>
	public static List<MineLocalNotificationData> mineNotificationList;
	#endregion

	private static string longTimeNoSeeTitle;
    private static string longTimeNoSeeText;
	private static string canGetAdGemText;
	private static string heroWorkFinishText;
	/// <summary>
	/// Public, unlike the other text fields, so other classes can read or set it.
	/// </summary>
	public static string createItemFinishText;
	private static string randomDilaoText;
	#region 接口
	/// 推送一个信息
	public static void NotificationMessage (string title, string message, int p_AddTime, bool isRepeatDay, int p_Type)
	{
	}
	/// <summary>
	/// This overload takes an absolute DateTime instead of a title and an integer added time.
	/// </summary>
	private static void NotificationMessage(string message, DateTime newDate, bool isRepeatDay, int p_Type)
	{
	}
	#endregion



	#region 短时间通知推送
	public static void TestTuisong ()
	{
	}

	#endregion

	#region 长时间没有闲逛
	/// 发送一个长时间没有闲逛的离线推送
    public static void NotificatioLongTimeNoSeeMessage ()
    {
	}
	#endregion

	#region 宝石冷却CD结束的时候推送宝石可用
	/// CD消息推送
	public static void NotificatioGemCoolDownMessage()
    {
	}
	#endregion

	#region 先做一半的工作先完成，然后在是另一半通知
	/// 干活的logic的通知消息
	public static void NotificatioWorkMessage()
	{
	}
	#endregion
	#region 先做一半的矿坑完成，然后在是另一半通知
	/// <summary>
	/// 先做一半的创造物准备好了
	/// </summary>
	public static void NotificatioCreateMessage()
	{
	}
	#endregion
	#region 随机走路的通知

	/// 随机迪佬出门偷东西了
	public static void NotificatioRandomDilaoMessage(DilaoDef p_TargetDilao)
	{
    }
    #endregion
    #region 清理指定类型或是具体性质的通知
    public static void RemoveNotificationData(int p_RemoveType)
    {
	}
	#endregion
	#region 取消所有消息
	public void ClearAllNotification()
	{
	}
	#endregion
	#region 关于消息的逻辑处理
	void Awake ()
	{
	}
	void Update ()
	{
		// The L key is checked only while GameManager.CheckDebug returns true.
		if (Input.GetKeyDown(KeyCode.L) && GameManager.CheckDebug())
		{
		}
	}
	#endregion
	#region 长时间没有闲逛通知的逻辑
	void OnApplicationQuit()
	{
	}
	#endregion
		#region 长时间没有闲逛通知的逻辑
	void OnApplicationPause(bool paused)  
	{
	}
	#endregion
	#region 通知数组重置
	private void ResetNotification()
	{
	}
	#endregion
	#region 通知数组清理
	private void CleanNotification()
	{
	}
	#endregion
	#region 属于通知的逻辑处理
	static void WaitClearNotificationLogic()
	{
	}
	static void ClearZhizaoNotificationLogic()
	{
	}
	#endregion

}
