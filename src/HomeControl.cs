using UnityEngine;
using UnityEngine.SceneManagement;

public class HomeControl : MonoBehaviour
{
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
			Application.Quit ();
		}
	}
}
