/*
 * On each GUI pass while showWindow is true, draws a title below mid-screen and a centred button
 * that only logs a message when clicked.
 */
using UnityEngine;

public class RoomUIManager : MonoBehaviour {
    public string uiTitle;//UI标题
    private bool showWindow = true;//显示作画

    /// <summary>
    /// 做个窗口
    /// </summary>
    void OnGUI()
    {
        if (showWindow)
        {
            GUILayout.Space(Screen.height * 0.5f);//占屏幕一半高度
            GUILayout.BeginVertical();
            GUILayout.Label(uiTitle, "labelT");//标题
            GUILayout.BeginHorizontal();//开始水平

            // Padding of half the width minus 250 on each side centres the 500-wide button; at
            // 1920 wide each pad is 710.
            GUILayout.Space(Screen.width * 0.5f - 250f);

            if (GUILayout.Button("多人游戏", "Button1", GUILayout.Width(500), GUILayout.Height(200)))
            {
                print("单机先！");
            }
            GUILayout.Space(Screen.width * 0.5f - 250f);


            GUILayout.EndHorizontal();//终止水平
            GUILayout.EndVertical();
            

        }
    }
}
