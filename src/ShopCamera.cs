using UnityEngine;

public class ShopCamera : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
        transform.GetComponent<UIViewport>().enabled = true;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
