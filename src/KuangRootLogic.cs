/*
 * Sets up a block that owns a back plate, three mine points found on a sibling "KuangGround"
 * object, and an optional hero created under it. Init must run before SetKuangBackActive is called
 * or the mine points are read.
 */
using UnityEngine;
/// <summary>
/// 大矿方块脚本
/// </summary>
public class KuangRootLogic : MonoBehaviour
{

    [HideInInspector]
	public GameObject m_WaKuangHero;
    private Transform m_KuangBack;

    private GameObject m_MineGround;

    [HideInInspector]
    public Transform m_MinePoint1;

    [HideInInspector]
    public Transform m_MinePoint2;

    [HideInInspector]
    public Transform m_MinePoint3;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Init()
    {
        m_KuangBack = transform.FindChild("Back");
        if (m_KuangBack == null)
        { 
            Debug.LogError("can not find m_KuangBack!!");
        }

        // KuangGround must be a sibling under the same parent; if it is missing, reading
        // .gameObject on the null result throws.
        m_MineGround = transform.parent.Find("KuangGround").gameObject;
        m_MinePoint1 = m_MineGround.transform.Find("MinePoint1");
        m_MinePoint2 = m_MineGround.transform.Find("MinePoint2");
        m_MinePoint3 = m_MineGround.transform.Find("MinePoint3");
    }

    #region 矿的基本操作

    /// <summary>
    /// 设置地方基板状态
    /// </summary>
    /// <param name="p_State"></param>
    public void SetKuangBackActive(bool p_State)
    {
        m_KuangBack.gameObject.SetActive(p_State);
    }
    /// <summary>
    /// 创建Hero
    /// </summary>
    public void CreateHero(Vector3 p_Pos,int p_HeroID)
    {
		GameObject t_Prefab = (GameObject)Resources.Load("Prefab/NpcRootPrefab");
        if (t_Prefab == null)
        {
            return;
        }


        // Scale is set before parenting, and assigning parent keeps the world transform, so 0.7
        // holds as world scale. The position assigned afterwards is also in world space.
        GameObject obj = GameObject.Instantiate(t_Prefab) as GameObject;
		obj.transform.localScale = new Vector3 (0.7f, 0.7f, 0.7f);
        obj.transform.parent = transform;
        obj.transform.position = p_Pos;
        obj.transform.localRotation = Quaternion.Euler(Vector3.zero);
		m_WaKuangHero = obj;
    }

    // 改变图片
    public void ChangeSprite(GameObject obj, string name)
    {
        SpriteRenderer ps = obj.GetComponent<SpriteRenderer>();
        // The texture is loaded from Resources at "Stand/Stand" plus name. The new sprite reuses
        // the old sprite's textureRect with a centered pivot, so the texture must be at least that
        // large.
        Texture2D mytexture2D = (Texture2D)Resources.Load("Stand/Stand" + name);
        if (mytexture2D == null)
        {
            Debug.LogError("Stand/Stand" + name);
            return;
        }
        Sprite newSprite = Sprite.Create(mytexture2D, ps.sprite.textureRect, new Vector2(0.5f, 0.5f));
        ps.sprite = newSprite;
    }
    public void Test(string test)
    {
        // GUILayout only draws during an OnGUI pass.
        GUILayout.Label("bbb");
    }
    #endregion
}
