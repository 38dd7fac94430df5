/*
 * Runs one accessory slot of the library screen. Init caches the slot's sprites and binds an
 * ItemDef's icon, and a click tints the slot and hands this instance to the library manager.
 */
using UnityEngine;


public class LibraryAccessoryPrefabLogic : MonoBehaviour
{
    public static Color SelectColor = new Color(0.43f,1,0.415f);
    public ItemDef accessoryDef;
    [HideInInspector]
    public UISprite icon;
    [HideInInspector]
    public UISprite back;
    public void Init(ItemDef p_Item)
    {
        // Caching back also registers the click handler, and later Init calls find back already
        // set, so the handler is bound once.
        if (back == null)
        {
            back = transform.GetComponent<UISprite>();
            UIEventListener.Get(back.gameObject).onClick = ClickAccessoryPrefab;
        }

        if (icon == null)
        {
            icon = transform.Find("Icon").GetComponent<UISprite>();

            icon.spriteName = string.Empty;
        }

        // A null item clears the icon and def but keeps the click handler.
        if (p_Item == null)
        {
            Clear();
            return;
        }
        accessoryDef = p_Item;
        icon.spriteName = p_Item.spriteName; 
    }

    public void Clear()
    {
        if (icon != null)
        {
            icon.spriteName = string.Empty;
        }
        accessoryDef = null;
    }

    public void ChangeSelectColor(bool p_IsSelect)
    {
        // Selected slots take SelectColor; every other case resets the background to white.
        if (p_IsSelect && back != null)
        {
            back.color = SelectColor;
        }
        else
        {
            back.color = Color.white;
        }
    }

   

    public void ClickAccessoryPrefab(GameObject button)
    {
        GameSetting.gameManager.soundManager.AddSound("click1", true, false);
        ChangeSelectColor(true);
        GameSetting.uiManager.libraryManager.ClickAccessoryPrefabEvent(this);
    }
}
