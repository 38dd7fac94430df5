/*
 * Runs a background layer that scrolls sideways using two copies of one sprite. Init takes two
 * UISprites and reads the TweenPosition on the first. It places the second sprite beside the
 * first. It then uses the type string to choose each sprite's size, y, sprite name, atlas and
 * tween duration, plus an optional extra child sprite. The tween moves back1 from x = 0 to x =
 * -width, and when it finishes TextFinish puts back1 at x = 0 and plays it again, so the layer
 * loops. StartEffect and StopEffect pause and resume the tween and Reset rewinds it, but all three
 * do nothing until an Init call has found a TweenPosition.
 */
using UnityEngine;
public class DilaoBackMoveLogic : MonoBehaviour
{
	/// <summary>
	/// Taken from the TweenPosition on the first sprite passed to Init. It stays null until Init
	/// finds one, and every other method here checks it for null before using it.
	/// </summary>
	[HideInInspector]
	public TweenPosition tweenPos;
	/// <summary>
	/// The sprite that the tween moves. It is assigned only after Init has found a TweenPosition on
	/// it, so Reset leaves it alone until then.
	/// </summary>
	private UISprite back1;
	/// <summary>
	/// The second copy of the layer's sprite. Init gives it an x position once, and no other method
	/// here moves it.
	/// </summary>
	private UISprite back2;
    /// <summary>
    /// Optional child sprites named "Plus1" under the first sprite and "Plus2" under the second.
    /// Each is null when that child is not found.
    /// </summary>
    private UISprite plus1;
    private UISprite plus2;

	//动画时长
	public float moveTime =2;

    //前景陆地Y
    float backFY = 298.3f;
    int backFWidth = 407;
    int backFHeight = 60;
    //背景陆地Y
    float backBY = 340.6f;
    int backBWidth = 407;
    int backBHeight = 150;

	// Use this for initialization
	void Start () {
	}

    //是否初始化水平移动动画
	private bool isInit = false;

	//初始化背景层
    //前景的宽不能超过407，高不能超过60
    //后景的宽不能超过407，高不能超过150
    //p_BackType:区别于背景类型 
    public void Init(UISprite p_Back1, UISprite p_Back2,string p_BackType)
    {

        //传入错误或者空时直接return
        if (p_Back1 == null || p_Back2 == null)
        {
            // Returning here touches no state, so an earlier setup stays as it was, plus children
            // included.
            return;
        }

        //初始化附加背景
        InitPlusBack(p_Back1, p_Back2);

		// This is set before the tween check below. That means it is always true once the code
		// reaches the onFinished registration further down.
		isInit = true;

		// The tween must sit on the first sprite itself. A TweenPosition on the second sprite is
		// ignored.
		tweenPos = p_Back1.GetComponent<TweenPosition>();

        //容错
        if (tweenPos == null)
        {
            // Returning here leaves back1 and back2 as they were. The plus children have already
            // been found again and their sprite names cleared.
            return;
        }

		//赋值
		back1 = p_Back1;
		back2 = p_Back2;

		// Both colors go back to white before any branch runs. Without this, the grey tint set by
		// mudiB would stay when the layer is set up again with another type.
		back1.color = Color.white;
		back2.color = Color.white;

        // The z of this copy of back2's local position ends up in both tween endpoints.
        Vector3 pos = back2.transform.localPosition;

        // This uses back1's width as it stands before the branch below resizes it. For example, a
        // width of 407 puts back2 at x = 406, so the two sprites overlap by one unit.
        pos.x = back1.width -1;
        // back2's position is written here and only here. The y that the branches later store in
        // pos reaches only the tween endpoints, which move back1.
        back2.transform.localPosition = pos;
        //持续时间为moveTime时间
		tweenPos.duration = moveTime;
        //设置图集

        if (GameSetting.gameManager != null && GameSetting.gameManager.TitleAtlas!=null)
        {
            // TitleAtlas is the default. Branches that assign BackAtlas replace it, and the rest
            // keep TitleAtlas. If gameManager is null, neither atlas is assigned and the sprites
            // keep the atlas they already had.
            back1.atlas = GameSetting.gameManager.TitleAtlas;
            back2.atlas = GameSetting.gameManager.TitleAtlas;
        }

        #region 设置图片信息
        // The type is matched by exact, case-sensitive string comparison against a chain of names.
        // Most names come in F/B pairs. Any string not listed falls through to the final else.
        if (p_BackType == "yewaiF")
        {
            // With backFY = 298.3 and a width of 407, the tween runs from (0, 298.3, z) to (-407,
            // 298.3, z) over moveTime seconds.
            pos.y = backFY;

            back1.width = 407;
            back1.height = 60;

            back2.width = 407;
            back2.height = 60;



            back1.spriteName = "background_8_01";
            back2.spriteName = "background_8_01";
        }
        else if (p_BackType == "yewaiB")
        {
            // This branch keeps the moveTime duration. At the default of 2 seconds, back1 moves
            // 407 units in 2 s, about 203.5 units per second.
            pos.y = backBY;

            back1.width = 407;
            back1.height = 150;

            back2.width = 407;
            back2.height = 150;

            if (GameSetting.gameManager != null && GameSetting.gameManager.BackAtlas != null)
            {
                back1.atlas = GameSetting.gameManager.BackAtlas;
                back2.atlas = GameSetting.gameManager.BackAtlas;
            }

            //设置图片,设置图集

            back1.spriteName = "background_8 (1)";
            back2.spriteName = "background_8 (1)";
        }
        else if (p_BackType == "dilaoF")
        {
            // This branch keeps the TitleAtlas and the moveTime duration, like the other
            // foreground branches that assign no atlas.
            pos.y = backFY;
            back1.width = 407;
            back1.height = 60;

            back2.width = 407;
            back2.height = 60;

            back1.spriteName = "background_10_01";
            back2.spriteName = "background_10_01";
        }

        else if (p_BackType == "dilaoB")
        {
            pos.y = backBY;

            back1.width = 407;
            back1.height = 150;

            back2.width = 407;
            back2.height = 150;

            if (GameSetting.gameManager != null && GameSetting.gameManager.BackAtlas != null)
            {
                back1.atlas = GameSetting.gameManager.BackAtlas;
                back2.atlas = GameSetting.gameManager.BackAtlas;
            }

            //设置图片,设置图集

            back1.spriteName = "background_10";
            back2.spriteName = "background_10";
        }

        else if (p_BackType == "dongkuF")
        {
            // dongkuF uses its own y of 270.6 instead of backFY and swaps in BackAtlas.
            back1.width = 407;
            back1.height = 60;

            back2.width = 407;
            back2.height = 60;

            pos.y = 270.6f;

            back1.spriteName = "land1";
            back2.spriteName = "land1";
            if (GameSetting.gameManager != null && GameSetting.gameManager.BackAtlas != null)
            {
                back1.atlas = GameSetting.gameManager.BackAtlas;
                back2.atlas = GameSetting.gameManager.BackAtlas;
            }
        }

        else if (p_BackType == "dongkuB")
        {
            // dongkuB uses its own y of 366 instead of backBY.
            pos.y = 366;

            back1.width = 407;
            back1.height = 150;

            back2.width = 407;
            back2.height = 150;

            // A longer duration means a slower scroll over the same distance. For example, 407
            // units in 18 s is about 22.6 units per second, against 203.5 with the default
            // moveTime of 2.
            tweenPos.duration = 18;

            if (GameSetting.gameManager != null && GameSetting.gameManager.BackAtlas != null)
            {
                back1.atlas = GameSetting.gameManager.BackAtlas;
                back2.atlas = GameSetting.gameManager.BackAtlas;
            }

            //设置图片,设置图集

            back1.spriteName = "back_23";
            back2.spriteName = "back_23";
        }

        else if (p_BackType == "haitanF")
        {
            pos.y = backFY;
            back1.width = 407;
            back1.height = 60;

            back2.width = 407;
            back2.height = 60;


            back1.spriteName = "background_9_01";
            back2.spriteName = "background_9_01";
        }

        else if (p_BackType == "haitanB")
        {
            pos.y = backBY;

            back1.width = 407;
            back1.height = 150;

            back2.width = 407;
            back2.height = 150;

            if (GameSetting.gameManager != null && GameSetting.gameManager.BackAtlas != null)
            {
                back1.atlas = GameSetting.gameManager.BackAtlas;
                back2.atlas = GameSetting.gameManager.BackAtlas;
            }

            //设置图片,设置图集

            back1.spriteName = "background_9";
            back2.spriteName = "background_9";
        }

        else if (p_BackType == "shayijiF")
        {
            pos.y = backFY;

            back1.width = 407;
            back1.height = 60;

            back2.width = 407;
            back2.height = 60;


            back1.spriteName = "background_9_01";
            back2.spriteName = "background_9_01";
            // The plus children show a 407 by 200 sprite at local y 75.7 inside their parent
            // sprites. Branches that do not call SetPlusBack leave the plus sprite names cleared
            // by InitPlusBack.
            SetPlusBack("background_11_02", 407, 200, 75.7f);
        }

        else if (p_BackType == "shayijiB")
        {
            pos.y = backBY;


            back1.width = 407;
            back1.height = 150;

            back2.width = 407;
            back2.height = 150;

            if (GameSetting.gameManager != null && GameSetting.gameManager.BackAtlas != null)
            {
                back1.atlas = GameSetting.gameManager.BackAtlas;
                back2.atlas = GameSetting.gameManager.BackAtlas;
            }

            //设置图片,设置图集

            back1.spriteName = "background_9";
            back2.spriteName = "background_9";
        }

        else if (p_BackType == "xiashuidaoB")
        {
            pos.y = backBY;


            back1.width = 407;
            back1.height = 150;

            back2.width = 407;
            back2.height = 150;

            if (GameSetting.gameManager != null && GameSetting.gameManager.BackAtlas != null)
            {
                back1.atlas = GameSetting.gameManager.BackAtlas;
                back2.atlas = GameSetting.gameManager.BackAtlas;
            }

            //设置图片,设置图集

            back1.spriteName = "background_7";
            back2.spriteName = "background_7";
            // This override replaces moveTime, so a change to moveTime in the Inspector has no
            // effect for this type.
            tweenPos.duration = 8;
        }

        else if (p_BackType == "xiashuidaoF")
        {
            pos.y = backFY;

            back1.width = 407;
            back1.height = 60;

            back2.width = 407;
            back2.height = 60;


            back1.spriteName = string.Empty;
            back2.spriteName = string.Empty;
        }

        else if (p_BackType == "chengbaoB")
        {
            pos.y = backBY;

            back1.width = 407;
            back1.height = 150;

            back2.width = 407;
            back2.height = 150;

            if (GameSetting.gameManager != null && GameSetting.gameManager.BackAtlas != null)
            {
                back1.atlas = GameSetting.gameManager.BackAtlas;
                back2.atlas = GameSetting.gameManager.BackAtlas;
            }

            //设置图片,设置图集

            back1.spriteName = "background_14";
            back2.spriteName = "background_14";
            tweenPos.duration = 8;
        }

        else if (p_BackType == "chengbaoF")
        {
            // chengbaoF uses its own y of 265.9 and takes its sprite from BackAtlas.
            pos.y = 265.9f;

            back1.width = 407;
            back1.height = 60;

            back2.width = 407;
            back2.height = 60;

            back1.spriteName = "land_01";
            back2.spriteName = "land_01";
            if (GameSetting.gameManager != null && GameSetting.gameManager.BackAtlas != null)
            {
                back1.atlas = GameSetting.gameManager.BackAtlas;
                back2.atlas = GameSetting.gameManager.BackAtlas;
            }
        }

        else if (p_BackType == "senlinB")
        {
            pos.y = backBY;

            back1.width = 407;
            back1.height = 150;

            back2.width = 407;
            back2.height = 150;

            // senlinB scrolls 407 units in 6 s, about 67.8 units per second.
            tweenPos.duration = 6;

            if (GameSetting.gameManager != null && GameSetting.gameManager.BackAtlas != null)
            {
                back1.atlas = GameSetting.gameManager.BackAtlas;
                back2.atlas = GameSetting.gameManager.BackAtlas;
            }

            //设置图片,设置图集

            back1.spriteName = "background_1 (1)";
            back2.spriteName = "background_1 (1)";
        }

        else if (p_BackType == "senlinF")
        {
            pos.y = backFY;

            back1.width = 407;
            back1.height = 60;

            back2.width = 407;
            back2.height = 60;

            back1.spriteName = string.Empty;
            back2.spriteName = string.Empty;
        }

        else if (p_BackType == "shandiB")
        {
            back1.width = 407;
            back1.height = 150;

            back2.width = 407;
            back2.height = 150;

            // shandiB uses its own y of 343 instead of backBY and a duration of 16 s.
            tweenPos.duration = 16;

            pos.y = 343;

            if (GameSetting.gameManager != null && GameSetting.gameManager.BackAtlas != null)
            {
                back1.atlas = GameSetting.gameManager.BackAtlas;
                back2.atlas = GameSetting.gameManager.BackAtlas;
            }

            back1.spriteName = "background_11";
            back2.spriteName = "background_11";
        }

        else if (p_BackType == "shandiF")
        {
            back1.width = 407;
            // shandiF uses a height of 194 rather than the usual foreground 60, with its own y of
            // 334.
            back1.height = 194;

            back2.width = 407;
            back2.height = 194;


            tweenPos.duration = 6;

            pos.y = 334;

            back1.spriteName = "background_11_01";
            back2.spriteName = "background_11_01";
        }

        else if (p_BackType == "haibianF")
        {
            // haibianF and haibianB both use y 320.3 and a height of 200, so the two layers line
            // up at the same height.
            pos.y = 320.3f;
            back1.width = 407;
            back1.height = 200;

            back2.width = 407;
            back2.height = 200;

            tweenPos.duration = 6;

            back1.spriteName = string.Empty;
            back2.spriteName = string.Empty;
        }

        else if (p_BackType == "haibianB")
        {
            pos.y = 320.3f;
            back1.width = 407;
            back1.height = 200;

            back2.width = 407;
            back2.height = 200;

            tweenPos.duration = 6;

            if (GameSetting.gameManager != null && GameSetting.gameManager.BackAtlas != null)
            {
                back1.atlas = GameSetting.gameManager.BackAtlas;
                back2.atlas = GameSetting.gameManager.BackAtlas;
            }

            back1.spriteName = "background_9";
            back2.spriteName = "background_9";
        }

        else if (p_BackType == "jiliusiF")
        {
            // jiliusiF uses the same sprite name and height that shayijiF gives its plus children,
            // but here it goes on the main sprites at y 371.8.
            pos.y = 371.8f;

            back1.width = 407;
            back1.height = 200;

            back2.width = 407;
            back2.height = 200;

            tweenPos.duration = 6;

            back1.spriteName = "background_11_02";
            back2.spriteName = "background_11_02";
        }

        else if (p_BackType == "jiliusiB")
        {
            pos.y = 320.3f;

            back1.width = 407;
            back1.height = 200;

            back2.width = 407;
            back2.height = 200;

            tweenPos.duration = 6;

            if (GameSetting.gameManager != null && GameSetting.gameManager.BackAtlas != null)
            {
                back1.atlas = GameSetting.gameManager.BackAtlas;
                back2.atlas = GameSetting.gameManager.BackAtlas;
            }

            back1.spriteName = "background_9";
            back2.spriteName = "background_9";
        }

        else if (p_BackType == "xiaguF")
        {
            pos.y = 320.3f;

            back1.width = 407;
            back1.height = 200;

            back2.width = 407;
            back2.height = 200;

            tweenPos.duration = 6;

            back1.spriteName = string.Empty;
            back2.spriteName = string.Empty;
        }

        else if (p_BackType == "xiaguB")
        {
            pos.y = 344;

            back1.width = 407;
            back1.height = 150;

            back2.width = 407;
            back2.height = 150;

            tweenPos.duration = 6;

            if (GameSetting.gameManager != null && GameSetting.gameManager.BackAtlas != null)
            {
                back1.atlas = GameSetting.gameManager.BackAtlas;
                back2.atlas = GameSetting.gameManager.BackAtlas;
            }

            back1.spriteName = "background_2 (1)";
            back2.spriteName = "background_2 (1)";
        }

        else if (p_BackType == "mudiF")
        {
            // mudiF's main sprites use the background height of 150. The 60-high land_01 strip
            // goes on the plus children at local y -97 instead.
            pos.y = 341.5f;

            back1.width = 407;
            back1.height = 150;

            back2.width = 407;
            back2.height = 150;

            tweenPos.duration = 6;

            if (GameSetting.gameManager != null && GameSetting.gameManager.BackAtlas != null)
            {
                back1.atlas = GameSetting.gameManager.BackAtlas;
                back2.atlas = GameSetting.gameManager.BackAtlas;
            }

            back1.spriteName = "back21";
            back2.spriteName = "back21";

            SetPlusBack("land_01", 407, 60, -97);
        }
        #region 墓地后景层变暗
        else if (p_BackType == "mudiB")
        {
            // mudiB assigns no atlas, so TitleAtlas, or whatever atlas was already set, stays in
            // place.
            pos.y = 277f;
            back1.width = 407;
            back1.height = 150;
            // A grey of 0.4 per channel with alpha 1 darkens the layer. This is the only branch
            // that changes the color, and the white reset earlier in Init undoes it on the next
            // call.
            back1.color = new Color(0.4f, 0.4f, 0.4f);

            back2.width = 407;
            back2.height = 150;
            back2.color = new Color(0.4f, 0.4f, 0.4f);


            // The duration of 12 s gives about 33.9 units per second over the 407-unit distance.
            tweenPos.duration = 12;


            back1.spriteName = "background_14";
            back2.spriteName = "background_14";
        }
        #endregion

        else if (p_BackType == "xuediF")
        {
            // xuediF uses a height of 75 and adds a land3 strip on the plus children at local y
            // -92.3.
            pos.y = 309f;

            back1.width = 407;
            back1.height = 75;

            back2.width = 407;
            back2.height = 75;

            tweenPos.duration = 6;

            back1.spriteName = "back12";
            back2.spriteName = "back12";
            SetPlusBack("land3", 407, 60, -92.3f);

        }

        else if (p_BackType == "xuediB")
        {
            pos.y = 347.5f;

            back1.width = 407;
            back1.height = 150;

            back2.width = 407;
            back2.height = 150;

            tweenPos.duration = 16;

            if (GameSetting.gameManager != null && GameSetting.gameManager.BackAtlas != null)
            {
                back1.atlas = GameSetting.gameManager.BackAtlas;
                back2.atlas = GameSetting.gameManager.BackAtlas;
            }

            back1.spriteName = "back11";
            back2.spriteName = "back11";
        }
        else if (p_BackType == "xueyuanF")
        {
            // xueyuanF and xueyijiF share their y, size, sprite, atlas and duration. xueyijiF also
            // adds the plus strip.
            pos.y = 277.9f;

            back1.width = 407;
            back1.height = 60;

            back2.width = 407;
            back2.height = 60;

            tweenPos.duration = 6;

            if (GameSetting.gameManager != null && GameSetting.gameManager.BackAtlas != null)
            {
                back1.atlas = GameSetting.gameManager.BackAtlas;
                back2.atlas = GameSetting.gameManager.BackAtlas;
            }

            back1.spriteName = "background_12_01";
            back2.spriteName = "background_12_01";
        }

        else if (p_BackType == "xueyuanB")
        {
            pos.y = 372.8f;

            back1.width = 407;
            back1.height = 150;

            back2.width = 407;
            back2.height = 150;

            tweenPos.duration = 16;

            if (GameSetting.gameManager != null && GameSetting.gameManager.BackAtlas != null)
            {
                back1.atlas = GameSetting.gameManager.BackAtlas;
                back2.atlas = GameSetting.gameManager.BackAtlas;
            }

            back1.spriteName = "background_12";
            back2.spriteName = "background_12";
        }

        else if (p_BackType == "xueyijiF")
        {
            pos.y = 277.9f;

            back1.width = 407;
            back1.height = 60;

            back2.width = 407;
            back2.height = 60;

            tweenPos.duration = 6;

            if (GameSetting.gameManager != null && GameSetting.gameManager.BackAtlas != null)
            {
                back1.atlas = GameSetting.gameManager.BackAtlas;
                back2.atlas = GameSetting.gameManager.BackAtlas;
            }

            back1.spriteName = "background_12_01";
            back2.spriteName = "background_12_01";
            // The plus children show background_12_02 at local y 48.1 with a height of 90.
            SetPlusBack("background_12_02", 407, 90, 48.1f);

        }

        else if (p_BackType == "xueyijiB")
        {
            pos.y = 372.8f;

            back1.width = 407;
            back1.height = 150;

            back2.width = 407;
            back2.height = 150;

            tweenPos.duration = 16;

            if (GameSetting.gameManager != null && GameSetting.gameManager.BackAtlas != null)
            {
                back1.atlas = GameSetting.gameManager.BackAtlas;
                back2.atlas = GameSetting.gameManager.BackAtlas;
            }

            back1.spriteName = "background_12";
            back2.spriteName = "background_12";
        }

        else if (p_BackType == "huoshanF")
        {
            // huoshanF uses y 341.6 and a height of 150 for the main sprites. Its land strip goes
            // on the plus children at local y -95.7.
            pos.y = 341.6f;

            back1.width = 407;
            back1.height = 150;

            back2.width = 407;
            back2.height = 150;

            tweenPos.duration = 8;

            back1.spriteName = "back32";
            back2.spriteName = "back32";
            SetPlusBack("land2", 407, 60, -95.7f);

        }

        else if (p_BackType == "huoshanB")
        {
            pos.y = 352.8f;

            back1.width = 407;
            back1.height = 150;

            back2.width = 407;
            back2.height = 150;

            tweenPos.duration = 18;

            if (GameSetting.gameManager != null && GameSetting.gameManager.BackAtlas != null)
            {
                back1.atlas = GameSetting.gameManager.BackAtlas;
                back2.atlas = GameSetting.gameManager.BackAtlas;
            }

            back1.spriteName = "back31";
            back2.spriteName = "back31";
        }

        else if (p_BackType == "gaotaiF")
        {
            // gaotaiF uses a height of 80, between the usual foreground 60 and background 150.
            pos.y = 294.1f;

            back1.width = 407;
            back1.height = 80;

            back2.width = 407;
            back2.height = 80;

            tweenPos.duration = 8;

            if (GameSetting.gameManager != null && GameSetting.gameManager.BackAtlas != null)
            {
                back1.atlas = GameSetting.gameManager.BackAtlas;
                back2.atlas = GameSetting.gameManager.BackAtlas;
            }

            back1.spriteName = "background_15_01";
            back2.spriteName = "background_15_01";
        }

        else if (p_BackType == "gaotaiB")
        {
            pos.y = 378f;

            back1.width = 407;
            back1.height = 150;

            back2.width = 407;
            back2.height = 150;

            tweenPos.duration = 18;

            if (GameSetting.gameManager != null && GameSetting.gameManager.BackAtlas != null)
            {
                back1.atlas = GameSetting.gameManager.BackAtlas;
                back2.atlas = GameSetting.gameManager.BackAtlas;
            }

            back1.spriteName = "background_15";
            back2.spriteName = "background_15";
        }

        else if (p_BackType == "conglinF")
        {
            // conglinF uses the back41 sprite at height 150 and puts land1 on the plus children at
            // local y -88.1.
            pos.y = 344.1f;

            back1.width = 407;
           back1.height = 150;

            back2.width = 407;
            back2.height = 150;

            tweenPos.duration = 6;

            back1.spriteName = "back41";
            back2.spriteName = "back41";
            SetPlusBack("land1", 407, 60, -88.1f);
        }

        else if (p_BackType == "conglinB")
        {
            pos.y = 341.4f;

            back1.width = 407;
            back1.height = 150;

            back2.width = 407;
            back2.height = 150;

            tweenPos.duration = 16;

            if (GameSetting.gameManager != null && GameSetting.gameManager.BackAtlas != null)
            {
                back1.atlas = GameSetting.gameManager.BackAtlas;
                back2.atlas = GameSetting.gameManager.BackAtlas;
            }

            back1.spriteName = "back42";
            back2.spriteName = "back42";
        }


            #endregion
        else
        {
            // An unknown type still goes on to set up and play the tween below, with the sizes and
            // position left as they were before this call.
            back1.spriteName = string.Empty;
            back2.spriteName = string.Empty;
            Debug.LogError("未知类型:" + p_BackType);
        }

        // Enabling the tween here undoes an earlier StopEffect, so a new Init always starts
        // moving.
        tweenPos.enabled = true;

		// The x range depends on the width the branch has just set. With 407 the tween covers 407
		// units leftward over tweenPos.duration seconds, and y and z stay fixed.
		tweenPos.from = new Vector3(0,pos.y,pos.z);
		tweenPos.to = new Vector3((float)-back1.width,pos.y,pos.z);

		// Rewinding before Play makes the tween start from the 'from' point even if an earlier run
		// was partway through.
		tweenPos.ResetToBeginning();

		// The flag is always true at this point, because Init sets it before the tween lookup.
		if (isInit)
		{
			// NGUI finds the callback by its method name string, so renaming TextFinish breaks the
			// loop with no compile error. Each Init call appends one more callback, so after
			// several calls TextFinish runs that many times per finish.
			tweenPos.onFinished.Add (new EventDelegate (this,"TextFinish"));
		}



		// The tween plays forward from the 'from' endpoint, and its onFinished callback restarts
		// the loop.
		tweenPos.Play();
	}

	/// <summary>
	/// Rewinds the tween and puts back1 at x = 0, keeping its y and z. Either step is skipped if
	/// its field is still null.
	/// </summary>
	public void Reset()
	{
		if (tweenPos != null) {
			// Rewinding the tween and moving the transform are separate steps, so both are done
			// here.
			tweenPos.ResetToBeginning();
		}

		if (back1 != null) {
			Vector3 pos = back1.transform.localPosition;

			// x = 0 matches the tween's 'from' x, so back1 sits where the next run begins.
			pos.x = 0;

			back1.transform.localPosition = pos;
		}
	}

	/// <summary>
	/// Resumes the tween from where it was stopped, without rewinding it.
	/// </summary>
	public void StartEffect()
	{
		if (this.tweenPos != null)
			this.tweenPos.enabled = true;
	}

	/// <summary>
	/// A disabled NGUI tween stops updating, so back1 freezes at its current x until StartEffect or
	/// Init enables the tween again.
	/// </summary>
	public void StopEffect()
	{
		if (this.tweenPos != null)
			this.tweenPos.enabled = false;
	}

	/// <summary>
	/// Runs from the tween's onFinished list. It rewinds the tween and returns back1 to x = 0
	/// through Reset, rewinds again and plays, so the scroll repeats.
	/// </summary>
	private void TextFinish()
	{
		this.Reset();

        if (tweenPos!=null)
        {
            tweenPos.ResetToBeginning();
            tweenPos.Play();
        }
    }

    /**
     方法说明：设置赋值替换
    */
    private void InitPlusBack(UISprite p_Back1, UISprite p_Back2)
    {
        // Transform.Find with a plain name searches only direct children, so Plus1 must be an
        // immediate child of the first sprite. The lookup runs twice, once for the check and once
        // to fetch the component.
        if (p_Back1 != null && p_Back1.transform.Find("Plus1") != null)
        {
            plus1 = p_Back1.transform.Find("Plus1").GetComponent<UISprite>();
        }
        else
        {
            // Clearing the field here keeps a child found in an earlier Init from being reused
            // when the new sprites have no such child.
            plus1 = null;
        }

        if (p_Back2 != null && p_Back2.transform.Find("Plus2") != null)
        {
            plus2 = p_Back2.transform.Find("Plus2").GetComponent<UISprite>();
        }
        else
        {
            plus2 = null;
        }

        if (plus1 != null)
        {
            // Clearing both plus sprite names on every Init means only the types that call
            // SetPlusBack afterwards show a plus sprite.
            plus1.spriteName = string.Empty;
        }
        if (plus2 != null)
        {
            plus2.spriteName = string.Empty;
        }
    }

    /**
     方法说明：设置前景或后景的新图片
    */
    private void SetPlusBack(string p_SpName,int p_BackWidth,int p_BackHeight ,float p_Y,string p_SpecialLogic="")
    {
        // Each plus child that exists gets the same sprite, size and local y, with its local x
        // forced to 0, so it lines up with the left edge of its parent's local space and moves
        // with the parent. A missing child is skipped.
        if (plus1 != null)
        {
            plus1.spriteName = p_SpName;

            plus1.width = p_BackWidth;
            plus1.height = p_BackHeight;
            Vector3 loPlus1Pos = plus1.transform.localPosition;
            loPlus1Pos.y = p_Y;
            loPlus1Pos.x = 0;
            plus1.transform.localPosition = loPlus1Pos;
        }

        if (plus2 != null)
        {
            plus2.spriteName = p_SpName;
            plus2.width = p_BackWidth;
            plus2.height = p_BackHeight;
            Vector3 loPlus2Pos = plus2.transform.localPosition;
            loPlus2Pos.y = p_Y;
            loPlus2Pos.x = 0;
            plus2.transform.localPosition = loPlus2Pos;
        }
    }

}
