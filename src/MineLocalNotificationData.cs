/*
 * Holds one notification record's integer type, which is zero until set.
 */
using UnityEngine;

public class MineLocalNotificationData {

	public int type ;

	public MineLocalNotificationData()
	{

	}
}
