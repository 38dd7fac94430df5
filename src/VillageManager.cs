/*
 * Drives the village backdrop: it finds building and NPC transforms by child name, toggles the
 * smithy smoke and the furnace fire and smoke, and shakes groups of tree objects at random
 * intervals. Init must run first, because it resolves the transforms, caches the particle systems
 * and animator, and creates the tree-group lists. After that, the lowercase update method has to
 * be called each frame to run the shake cycle. CheckShowCloseNpc shows or hides each NPC from
 * game-manager and saved building state.
 */
using UnityEngine;
using System.Collections.Generic;

public class VillageManager : MonoBehaviour
{
	/// <summary>
	/// Filled by Init through Transform.Find on fixed child names, so any of these is null if the
	/// child is missing.
	/// </summary>
	[HideInInspector]  public Transform	m_MainBack;
	[HideInInspector]  public Transform	m_Hotel;
	[HideInInspector]  public Transform	m_Shop;
	[HideInInspector]  public Transform	m_Smithy;
	[HideInInspector]  public Transform	m_Mine;
	[HideInInspector]  public Transform	m_Forest;
	[HideInInspector]  public Transform	m_Furnace;
	[HideInInspector]  public Transform	m_FurnaceDiji;
	[HideInInspector]  public Transform	m_Pot;
	[HideInInspector]  public Transform	m_PotDiji;
	[HideInInspector]  public Transform	m_House;
	[HideInInspector]  public Transform	m_HouseDiji;
	//主角特效路径
	[HideInInspector]  public Transform	m_MineMaster;
	[HideInInspector]  public Transform	m_ForestMaster;
	[HideInInspector]  public Transform	m_TiejiangMaster;
	[HideInInspector]  public Transform	m_LianjinMaster;
	[HideInInspector]  public Transform	m_HotelMaster;
	
	/// <summary>
	/// Init reads the ParticleSystem and Animator from these objects directly, so they need to be
	/// set in the inspector before Init runs.
	/// </summary>
	public GameObject smokeObject1;
	public GameObject smokeObject2;
	public GameObject fireObject3;//冒火的东西
	
	private ParticleSystem smoke1;
	private ParticleSystem smoke2;
	private Animator FurnaceFireAnimator;  //炼金炉上的火? 

	[HideInInspector]  public bool		m_SmithyAnimationSwitch;
	[HideInInspector]  public bool		m_FurnaceAnimationSwitch;
    
    public GameObject[]shakeTreeArray1;
    public GameObject[]shakeTreeArray2;
	public GameObject[]shakeTreeArray3;
	public GameObject[]shakeTreeArray4;
	public GameObject[]shakeTreeArray5;
	public GameObject[]shakeTreeArray6;
	public GameObject dealNpcObject; //交易NPC
	/// <summary>
	/// shakeArrayList holds the non-empty tree groups; isShakeArraryList holds the groups currently
	/// shaking until currentFinishShakeTime.
	/// </summary>
	private List<GameObject[]> shakeArrayList;
	private List<GameObject[]> isShakeArraryList;
    
    /// <summary>
    /// -2 means the next wait has not been scheduled yet; -1 means a wait is pending.
    /// </summary>
    private int shakeArraryIndex = -2;

    /// <summary>
    /// Seconds between shakes are picked uniformly from this range.
    /// </summary>
    public float minShakeWaitTime = 1.0f;
	public float maxShakeWaitTime = 2.0f;
    
    /// <summary>
    /// Seconds a shake lasts before the shake bool is cleared.
    /// </summary>
    public float shakeFinishTime = 0.5f;
	
    
	private float curretnWaitTime;
	private float currentFinishShakeTime;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	/// <summary>
	/// Unity's Update above is empty, so the shake cycle runs only when this method is called, and
	/// only after Init has built the lists.
	/// </summary>
	public void update()
	{
        // First call or after a shake: schedule the next one, for example at time 10 with the
        // default range it fires between 11 and 12.
        if (shakeArraryIndex < -1)
        {
            shakeArraryIndex = -1;
            curretnWaitTime = Time.time + UnityEngine.Random.Range(minShakeWaitTime, maxShakeWaitTime);
        }

        // Integer Random.Range excludes the upper bound, so the index falls within the group
        // count; resetting to -2 makes the next call schedule a fresh wait.
        if (Time.time > curretnWaitTime)
        {
            shakeArraryIndex = UnityEngine.Random.Range(0, shakeArrayList.Count);
            SetShakeArrayAnim(true, shakeArraryIndex);
            shakeArraryIndex = -2;
        }

        // Unlike the start of a shake, this reset also sets the bool on inactive objects.
        if (isShakeArraryList.Count > 0 && Time.time > currentFinishShakeTime)
        {
            foreach (GameObject[] arr in isShakeArraryList)
            {
                foreach (GameObject obj in arr)
                {
                    obj.GetComponent<Animator>().SetBool("shake", false);
                }
            }
            isShakeArraryList.Clear();
        }
	}
	public void Init()
	{
		// The manager's own transform serves as the main background.
		m_MainBack = transform;
		m_Hotel = transform.Find("Hotel");
		m_Shop = transform.Find("Shop");
		m_Smithy = transform.Find("Smithy");
		m_Mine = transform.Find("Mine");
		m_Forest = transform.Find("Forest");
		m_Furnace = transform.Find("Furnace");
		m_FurnaceDiji = transform.Find("FurnaceDiji");
		m_Pot = transform.Find("Pot");
		m_PotDiji = transform.Find("PotDiji");
		m_House = transform.Find("House");
		m_HouseDiji = transform.Find("HouseDiji");
		
		m_MineMaster = transform.Find("hero npc3");
		m_ForestMaster = transform.Find("hero npc5");
		m_LianjinMaster = transform.Find("hero npc4");
		m_TiejiangMaster = transform.Find("hero npc2");
		m_HotelMaster = transform.Find("hero npc1");
		
		m_SmithyAnimationSwitch = false;
		m_FurnaceAnimationSwitch = false;
		
		smoke1 = this.smokeObject1.transform.GetComponent<ParticleSystem>();
		smoke2 = this.smokeObject2.transform.GetComponent<ParticleSystem>();
		
		FurnaceFireAnimator = this.fireObject3.transform.GetComponent<Animator>();
		
		// Both smoke systems start stopped, which matches the two switch flags being false.
		smoke1.Stop();
		smoke2.Stop();
        
        // The lists must exist before CheckShakeArrayAndAdd, which returns early while
        // shakeArrayList is null.
        shakeArrayList = new List<GameObject[]>();
        isShakeArraryList = new List<GameObject[]>();
        CheckShakeArrayAndAdd(shakeTreeArray1);
		CheckShakeArrayAndAdd(shakeTreeArray2);
		CheckShakeArrayAndAdd(shakeTreeArray3);
		CheckShakeArrayAndAdd(shakeTreeArray4);
		CheckShakeArrayAndAdd(shakeTreeArray5);
		CheckShakeArrayAndAdd(shakeTreeArray6);
	}
    /// <summary>
    /// Null or empty arrays are skipped, so group indexes shift: if shakeTreeArray2 is empty,
    /// shakeTreeArray3 becomes index 1.
    /// </summary>
    private void CheckShakeArrayAndAdd(GameObject[] p_ShakeList)
    {
        if (this.shakeArrayList == null)
        {
            return;
        }
        if (p_ShakeList == null)
        {
            return;
        }
        if (p_ShakeList.Length <= 0)
        {
            return;
        }
        this.shakeArrayList.Add(p_ShakeList);
    }

    /// <summary>
    /// Index -1 targets every group, any other value only the group at that position. Each matched
    /// group is recorded for reset and pushes the finish time to now plus shakeFinishTime. Only
    /// objects active in the hierarchy get the bool, and each needs an Animator.
    /// </summary>
    private void SetShakeArrayAnim(bool p_ShkaeState,int p_ShakeIndex)
    {
        int num = 0;
        foreach (GameObject[] arr in this.shakeArrayList)
        {
            if (p_ShakeIndex == -1 || p_ShakeIndex == num)
            {
                this.isShakeArraryList.Add(arr);
                this.currentFinishShakeTime = Time.time + this.shakeFinishTime;
                foreach (GameObject obj2 in arr)
                {
                    if (obj2.activeInHierarchy)
                    {
                        obj2.GetComponent<Animator>().SetBool("shake", p_ShkaeState);
                    }
                }
            }
            num++;
        }
    }
	
	/// <summary>
	/// Repeating the current state does nothing, so the smoke particles are not restarted.
	/// </summary>
	public void SetVillageSmithyAnimationState(bool state)
	{
		if(m_SmithyAnimationSwitch != state)
		{
			if(state)
			{
				smoke1.Play();
			}
			else
			{
				smoke1.Stop();
			}
			
			m_SmithyAnimationSwitch = state;
		}
	}
	/// <summary>
	/// Drives the fire animator's "state" bool together with smoke2, with the same change-only
	/// guard.
	/// </summary>
	public void SetVillageFurnaceAnimationState(bool state)
	{
		if(m_FurnaceAnimationSwitch != state)
		{
			if(state)
			{
				FurnaceFireAnimator.SetBool("state",true);
				smoke2.Play();
			}
			else
			{
				FurnaceFireAnimator.SetBool("state",false);
				smoke2.Stop();
			}
			
			m_FurnaceAnimationSwitch = state;
		}
	}

	/// <summary>
	/// The inn and smithy NPCs depend only on NpcIsInVillage. The mine, alchemy and forest NPCs
	/// also need their building's PlayerPrefs string to equal "build", and a missing key reads as
	/// empty, which hides them.
	/// </summary>
	public void CheckShowCloseNpc()
	{
		//休息
		if (GameSetting.gameManager.NpcIsInVillage("npc_001")) {
						this.m_HotelMaster.gameObject.SetActive (true);
				} else {
						this.m_HotelMaster.gameObject.SetActive (false);
				}

		//锻造 
		if (GameSetting.gameManager.NpcIsInVillage("npc_002")) {
						this.m_TiejiangMaster.gameObject.SetActive (true);
				} else {
						this.m_TiejiangMaster.gameObject.SetActive (false);
				}
		
		//挖矿 矿井
		if (GameSetting.gameManager.NpcIsInVillage("npc_003") && PlayerPrefs.GetString ("buildingDataState108") == "build") {
						this.m_MineMaster.gameObject.SetActive (true);
				} else {
						this.m_MineMaster.gameObject.SetActive (false);
				}
		
		//炼金
		if (GameSetting.gameManager.NpcIsInVillage("npc_004") && PlayerPrefs.GetString ("buildingDataState104") == "build") {
						this.m_LianjinMaster.gameObject.SetActive (true);
				} else {
						this.m_LianjinMaster.gameObject.SetActive (false);
				}

		//砍树 种树
		if (GameSetting.gameManager.NpcIsInVillage("npc_005") && PlayerPrefs.GetString ("buildingDataState107") == "build") {
						this.m_ForestMaster.gameObject.SetActive (true);
				} else {
						this.m_ForestMaster.gameObject.SetActive (false);
				}
	}
}
