/*
 * Hint row that binds its child "Label" UILabel once, then sets its text only if that label was
 * found.
 */
using UnityEngine;

public class QuestPointPrefabLogic : MonoBehaviour {
    [HideInInspector]
    public UILabel text;
    public void Init() {
        if (text == null && transform.Find("Label") != null) {
            text = transform.Find("Label").GetComponent<UILabel>();
        }
    }

    public void SetLabel(string p_Text) {
        if (text != null) {
            text.text = p_Text;
        }
    }
}
