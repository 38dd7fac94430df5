/*
 * Collects the Renderers under this GameObject once on Start, then lets keys A and B retint the
 * first material of each. A alternates the alpha between 0.8 (first press) and 0.5. B alternates
 * the RGB between 1.5,1.5,1.5 (first press) and 0.5,0.7,0.2. Both setters read m_renderer, so
 * SearchRender must have filled it first.
 */
using UnityEngine;

public class CharRenderer : MonoBehaviour
{
    public Renderer [] m_renderer;

    bool m_Switch = false;
    bool m_Switch1 = false;
	// Use this for initialization
	void Start ()
    {
        SearchRender();
	}
	
	// Update is called once per frame
	void Update () 
    {
	    if(Input.GetKeyDown(KeyCode.A))
        {
            if(m_Switch)
            {
                _SetupMaterialAlpha(0.5f);
            }
            else{
                _SetupMaterialAlpha(0.8f);
            }
            // Flips the flag so the next A press picks the other alpha; it starts false, so the
            // first press uses 0.8.
            m_Switch = m_Switch?false:true;
        }
        if(Input.GetKeyDown(KeyCode.B))
        {
            if(m_Switch1)
            {
                _SetupMaterialColor(0.5f, 0.7f, 0.2f);
            }
            else{
                _SetupMaterialColor(1.5f, 1.5f, 1.5f);
            }
            m_Switch1 = m_Switch1?false:true;
        }
	}

    /// <summary>
    /// 查找渲染器
    /// </summary>
    public void SearchRender()
    {
        // Includes the renderer on this GameObject itself as well as those on its children.
        Renderer [] tmpRenderer = this.gameObject.GetComponentsInChildren<Renderer>();

        // If nothing is found, m_renderer keeps whatever array it already held, such as one set in
        // the Inspector.
        if(tmpRenderer.Length > 0)
        {
            m_renderer = tmpRenderer;
        }
    }

    /// <summary>
    /// 设置材质透明度
    /// </summary>
    /// <param name="fAlpha"></param>
    public void _SetupMaterialAlpha ( float fAlpha)  
    {
        if (m_renderer.Length > 0)
        {
            for(int i=0; i<m_renderer.Length; ++i)
            {
                Renderer item = m_renderer[i];

                // Only the first material of each renderer is changed, and renderers with no
                // materials are skipped.
                if(item.materials.Length > 0)
                {
                    Material tmp = item.materials[0];

                    // Materials whose shader has no _Color property are left untouched, since the
                    // color accessor reads and writes that property.
                    if(tmp.HasProperty("_Color"))
                    {
                        Color tmpColor = tmp.color;
                        tmpColor.a = fAlpha;
                        tmp.color = tmpColor;
                    }
                }
            }
        }
	}

    /// <summary>
    /// 设置颜色
    /// </summary>
    /// <param name="fR"></param>
    /// <param name="fG"></param>
    /// <param name="fB"></param>
    public void _SetupMaterialColor(float fR, float fG, float fB)
    {
        if (m_renderer.Length > 0)
        {
            for(int i=0; i<m_renderer.Length; ++i)
            {
                Renderer item = m_renderer[i];

                if(item.materials.Length > 0)
                {
                    Material tmp = item.materials[0];

                    if(tmp.HasProperty("_Color"))
                    {
                        Color tmpColor = tmp.color;
                        // Only RGB is replaced and the alpha is kept, so values above 1 such as
                        // 1.5 brighten the tint.
                        tmpColor.r = fR;
                        tmpColor.g = fG;
                        tmpColor.b = fB;
                        tmp.color = tmpColor;
                    }
                }
            }
        }
    }
}
