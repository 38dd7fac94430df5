/*
 * Unity component with empty Start and Update, so it adds no behavior.
 */
using UnityEngine;

public class KuangLogic : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
