/*
 * Turns this object's MeshRenderer material red once, when Start runs.
 */
using UnityEngine;

public class ChangeColor : MonoBehaviour {

    void Start()
    {
        this.gameObject.GetComponent<MeshRenderer>().material.color = Color.red;
    }
    void Update ()
    {

    }
}
