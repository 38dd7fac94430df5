/*
 * Declares a two-value screen orientation enum; Start and SetPanel have empty bodies.
 */
using UnityEngine;

public class SubPanelPosition : MonoBehaviour {
	void Start ()
	{
	}
	
	void SetPanel()
	{
	}
	
	public enum ScreenDirection
	{
		horizontal,
		vertical
	}
}
