/*
 * Lets the player drag the field camera by holding the pointer on this object's collider, clamped
 * to offsets from where the camera stood when Init ran. Start shifts the horizontal limits by the
 * screen's aspect ratio and enlarges the main camera's view on wider screens. Init must run before
 * the first drag: it caches the field camera's transform and builds the return-point list from
 * that start position plus each ReturnPoints object. OnMouseDown starts a drag unless a UI layer
 * is open or the field camera is disabled, Update moves the camera while isClick is set, and
 * OnMouseUp ends the drag and stores the nearest return point in targetPoint.
 */
using UnityEngine;
using System.Collections.Generic;

public class DragBackLogic : MonoBehaviour
{
	[HideInInspector]
	public bool isClick = false;

	[HideInInspector]
	public Vector3 originalClickPos;

	[HideInInspector]
	public Vector3 originalTranPos;

	private Transform cameraTran;

	public GameObject[] ReturnPoints;

	public float topLimit;

	public float downLimit;

	public float leftLimit;

	public float rightLimit;

	public float returnSpeed;

	public float moveSpeed = 0.02f;

	private List<Vector3> m_ReturnPointList;

	private float lerpTime;

	private Vector3 targetPoint;

	private Vector3 newVector;

	/// <summary>
	/// Width/height ratio the horizontal limits are tuned for; Start shifts both limits by the
	/// difference from the real screen.
	/// </summary>
	private float defaultCameraRate = 0.562f;

	private void Start()
	{
		float aspect = (float)Screen.width / (float)Screen.height;
		// Worked example: a 3:4 screen has aspect 0.75, so the shift is (0.562 − 0.75) × 6.5 ≈
		// −1.22, and the aspect > 0.72 branch takes another 0.2 off both limits.
		float limitShift = this.defaultCameraRate - aspect;
		limitShift *= 6.5f;
		this.rightLimit += limitShift;
		this.leftLimit += limitShift;
		if (aspect > 0.72f)
		{
			GameSetting.gameManager.mainCamera.orthographicSize = 5.9f;
			Vector3 localPosition = GameSetting.gameManager.mainCamera.transform.localPosition;
			localPosition.z = -4.5f;
			GameSetting.gameManager.mainCamera.transform.localPosition = localPosition;
			this.rightLimit -= 0.2f;
			this.leftLimit -= 0.2f;
		}
		else if (aspect > 0.65f)
		{
			GameSetting.gameManager.mainCamera.orthographicSize = 6.4f;
		}
	}

	private void Update()
	{
		if (this.isClick)
		{
			// Pointer movement since the last frame, scaled by moveSpeed, moves the camera the
			// opposite way on x and z: dragging 50 pixels right at 0.02 moves it 1 unit left.
			this.newVector.x = this.cameraTran.position.x + (this.originalClickPos.x - Input.mousePosition.x) * this.moveSpeed;
			this.newVector.z = this.cameraTran.position.z + (this.originalClickPos.y - Input.mousePosition.y) * this.moveSpeed;
			this.newVector.y = this.cameraTran.position.y;
			// Each limit is a distance from the Init position; a limit of zero turns off the clamp
			// on that side.
			if (this.topLimit != 0f && this.topLimit < this.newVector.z - this.originalTranPos.z)
			{
				this.newVector.z = this.originalTranPos.z + this.topLimit;
			}
			if (this.downLimit != 0f && this.downLimit < this.originalTranPos.z - this.newVector.z)
			{
				this.newVector.z = this.originalTranPos.z - this.downLimit;
			}
			if (this.rightLimit != 0f && this.rightLimit < this.newVector.x - this.originalTranPos.x)
			{
				this.newVector.x = this.originalTranPos.x + this.rightLimit;
			}
			if (this.leftLimit != 0f && this.leftLimit < this.originalTranPos.x - this.newVector.x)
			{
				this.newVector.x = this.originalTranPos.x - this.leftLimit;
			}
			this.cameraTran.position = this.newVector;
			// Resetting the reference point each frame keeps the next delta per-frame rather than
			// from the press.
			this.originalClickPos = Input.mousePosition;
		}
		else
		{
			this.lerpTime += Time.deltaTime * this.returnSpeed;
		}
	}

	public void Init()
	{
		this.isClick = false;
		this.originalClickPos = Vector3.zero;
		this.cameraTran = GameSetting.gameManager.yewaiCamera.transform;
		this.originalTranPos = this.cameraTran.position;
		this.newVector = Vector3.zero;
		this.targetPoint = this.originalTranPos;
		this.m_ReturnPointList = new List<Vector3>();
		this.m_ReturnPointList.Add(this.originalTranPos);
		GameObject[] returnPoints = this.ReturnPoints;
		for (int i = 0; i < returnPoints.Length; i++)
		{
			GameObject returnPoint = returnPoints[i];
			this.m_ReturnPointList.Add(returnPoint.transform.position);
		}
	}

	/// <summary>
	/// Returns the closest return point with y forced to 0; on a tie the earlier point wins, and
	/// before Init it falls back to the start position.
	/// </summary>
	public Vector3 GetNearPoint(Vector3 p_OriginalPoint)
	{
		if (this.m_ReturnPointList == null || this.m_ReturnPointList.Count <= 0)
		{
			return this.originalTranPos;
		}
		Vector3 nearest = this.m_ReturnPointList[0];
		nearest.y = 0f;
		Vector3 point = Vector3.zero;
		foreach (Vector3 returnPoint in this.m_ReturnPointList)
		{
			point = returnPoint;
			point.y = 0f;
			if (Vector3.Distance(p_OriginalPoint, nearest) > Vector3.Distance(p_OriginalPoint, point))
			{
				nearest = point;
			}
		}
		return nearest;
	}

	public void OnMouseDown()
	{
		if (GameSetting.uiManager != null && GameSetting.uiManager.m_OneLevelUI != null)
		{
			this.isClick = false;
			return;
		}
		if (this.isClick || !GameSetting.gameManager.yewaiCamera.enabled)
		{
			return;
		}
		this.isClick = true;
		this.originalClickPos = Input.mousePosition;
		GameSetting.gameManager.SendMessageToHero("BackMouseDown");
	}

	public void OnMouseUp()
	{
		if (!this.isClick)
		{
			return;
		}
		this.isClick = false;
		this.lerpTime = 0f;
		GameSetting.gameManager.SendMessageToHero("BackMouseUp");
		this.targetPoint = this.GetNearPoint(this.cameraTran.position);
	}

	public float GetOneClickDragDistance()
	{
		return Vector3.Distance(this.originalClickPos, Input.mousePosition);
	}
}
