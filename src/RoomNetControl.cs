/*
 * Each frame checks for an Escape press and then loads the Home scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RoomNetControl : MonoBehaviour
{
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene("Home");
        }
    }
}
