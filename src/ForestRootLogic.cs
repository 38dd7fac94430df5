/*
 * Sets up a ground scene's references and lets callers act on them. Init finds a Back child under
 * this object and three MinePoint transforms under a sibling ForestGround object. After that,
 * callers can toggle Back, spawn a hero from a Resources prefab as a child, or swap a
 * SpriteRenderer's sprite for a Stand texture. Init must run before SetKuangBackActive, because
 * m_KuangBack is null until then.
 */
using UnityEngine;

/// <summary>
/// 矿山逻辑
/// </summary>
public class ForestRootLogic : MonoBehaviour {

	[HideInInspector]
	public GameObject 		m_WaKuangHero ;

	/// <summary>
	/// 矿背景
	/// </summary>
	private Transform 	m_KuangBack ;

	/// <summary>
	/// 矿地面
	/// </summary>
	private GameObject	m_MineGround ;

	/// <summary>
	/// 矿山挖矿点1
	/// </summary>
	[HideInInspector]
	public Transform 	m_MinePoint1 ;

	[HideInInspector]
	public Transform 	m_MinePoint2 ;

	[HideInInspector]
	public Transform 	m_MinePoint3 ;
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Init(){
		m_KuangBack 			= transform.FindChild("Back");

		if( m_KuangBack == null ){
			Debug.LogError("can not find m_KuangBack!!");
		}

		m_MineGround 			= transform.parent.Find("ForestGround").gameObject;

		m_MinePoint1 			= m_MineGround.transform.Find("MinePoint1");
		m_MinePoint2 			= m_MineGround.transform.Find("MinePoint2");
		m_MinePoint3 			= m_MineGround.transform.Find("MinePoint3");
	}

	public void SetKuangBackActive( bool p_State ){
		m_KuangBack.gameObject.SetActive( p_State );
	}

	/// <summary>
	/// 创建英雄
	/// </summary>
	/// <param name="p_Pos">创建坐标.</param>
	/// <param name="p_HeroID">英雄ID.</param>
	public void CreateHero( Vector3 p_Pos , int p_HeroID ){

		GameObject t_Prefab = (GameObject)Resources.Load("Prefab/NpcRootPrefab");

		if (t_Prefab == null) {

			return;
		}

		GameObject temp = Instantiate (t_Prefab) as GameObject;
		// Scale is set before parenting, and assigning transform.parent keeps world scale, so the
		// hero stays at world scale 0.7 whatever the parent's scale is.
		temp.transform.localScale = new Vector3(0.7f,0.7f,0.7f);
		temp.transform.parent = transform;
		temp.transform.position = p_Pos;
		temp.transform.localRotation = Quaternion.Euler(new Vector3 (0,0,0));
		m_WaKuangHero = temp;

	}

	public void ChangeSprite(GameObject obj,string name){
		SpriteRenderer render=obj.GetComponent<SpriteRenderer>();
		Texture2D tex=(Texture2D)Resources.Load("Stand/Stand"+ name);
		if (tex == null) {

			Debug.LogError("Stand/Stand"+ name);
			return;
		}
		// The new texture is cut with the current sprite's textureRect, so it must be at least
		// that large; the pivot is centred.
		Sprite sp=Sprite.Create(tex,render.sprite.textureRect,new Vector2(0.5f,0.5f));
		render.sprite=sp;
	}

	public void Test( string test ){
		GUILayout.Label("bbb");
	}
}
