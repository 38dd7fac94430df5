/*
 * Copies the material property block of this object's own SpriteRenderer onto every SpriteRenderer
 * in its hierarchy, one second after Start. Awake builds the name skip list, and Start schedules
 * onIosClickAd through TimerEventManager. That callback captures the block in Init2 and then walks
 * the tree depth-first with AllTest and TestMeth. Objects named accessory are left alone. A
 * skip-listed name keeps the first block seen for it, and only later objects with that name get
 * the shared block.
 */
using UnityEngine;
using System.Collections.Generic;

public class TestMBP : MonoBehaviour
{
	MeshRenderer mr;
	SpriteRenderer spriteR;
	MaterialPropertyBlock newMpb;

	List<string> skipNameList;
	/// <summary>
	/// Keyed by object name, so only the first skip-listed object with a given name has its own
	/// block recorded; later objects sharing that name count as repeats.
	/// </summary>
	Dictionary<string,MaterialPropertyBlock> skipSpriteDict;

	void Awake()
	{
		Init();
	}

	// Use this for initialization
	void Start () 
	{
		TimerEventManager.AddEventTimer(1f,onIosClickAd);
	}

	void onIosClickAd()
	{
		if(this == null)
		{
			return;
		}
		Init2();
		AllTest(transform);
	}

	void Init()
	{
		if(skipNameList == null)
		{
			skipNameList = new List<string>();
			skipNameList.Add("shadow");
		}
	}

	/// <summary>
	/// Handles skip-listed objects only: a shadow is moved to sorting order 1 on the Back sorting
	/// layer before the block logic below runs.
	/// </summary>
	void CheckSkipSpriteLogic(Transform p_SkipTran)
	{
		if(skipSpriteDict == null)
		{
			skipSpriteDict = new Dictionary<string, MaterialPropertyBlock>();
		}

		if(p_SkipTran.name == "accessory")
		{
			return;
		}

		if(p_SkipTran.name == "shadow")
		{
			p_SkipTran.GetComponent<SpriteRenderer>().sortingOrder = 1;
			p_SkipTran.GetComponent<SpriteRenderer>().sortingLayerName = "Back";
		}

		// First time a name is seen, its current block is stored and the renderer is left
		// unchanged; every later renderer with that name receives newMpb from Init2.
		if(p_SkipTran.GetComponent<SpriteRenderer>() !=  null && skipSpriteDict.ContainsKey(p_SkipTran.name) == false)
		{
			MaterialPropertyBlock currentMpb = new MaterialPropertyBlock();
			p_SkipTran.GetComponent<SpriteRenderer>().GetPropertyBlock(currentMpb);
			skipSpriteDict.Add(p_SkipTran.name,currentMpb);
		}
		else if(p_SkipTran.GetComponent<SpriteRenderer>() !=  null && skipSpriteDict.ContainsKey(p_SkipTran.name))
		{
			p_SkipTran.GetComponent<SpriteRenderer>().SetPropertyBlock(newMpb);
		}
	}

	/// <summary>
	/// Per-node step of AllTest; the skip-list check runs before the accessory check, so
	/// skip-listed names never reach the shared-block path below.
	/// </summary>
	void TestMeth(Transform p_TargetTran)
	{
		if(CheckInSkipList(p_TargetTran.name))
		{
			CheckSkipSpriteLogic(p_TargetTran);
			return;
		}

		if(p_TargetTran.name == "accessory")
		{
			return;
		}

		spriteR = p_TargetTran.GetComponent<SpriteRenderer>();
		if(spriteR == null)
		{
			return;
		}

		// newMpb stays null when this object has no SpriteRenderer in Init2, and then every node
		// keeps its own block.
		if(newMpb != null)
		{
			spriteR.SetPropertyBlock(newMpb);
		}
		else
		{
		}
	}

	bool CheckInSkipList(string p_TargetName)
	{
		for(int i = 0;i<skipNameList.Count;i++)
		{
			if(skipNameList[i] == p_TargetName)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Depth-first, parent before children, and it visits the root itself.
	/// </summary>
	void AllTest(Transform p_Tran)
	{
		TestMeth(p_Tran);

		foreach(Transform tempTran in p_Tran)
		{
			AllTest(tempTran);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.B) && GameManager.CheckDebug())
		{
		}

		if(Input.GetKeyDown(KeyCode.V) && GameManager.CheckDebug())
		{
		}
	}

	/// <summary>
	/// Must run before AllTest, which reads newMpb; the root is visited first and simply gets its
	/// own block back.
	/// </summary>
	void Init2()
	{
		if(spriteR == null)
		{
			spriteR = this.transform.GetComponent<SpriteRenderer>();
		}
		
		if(spriteR == null)
		{
			return;
		}
		
		MaterialPropertyBlock mpb = new MaterialPropertyBlock();
		spriteR.GetPropertyBlock(mpb);
		newMpb = mpb;
	}
}
