/*
 * Data only: a position pair and a colour set per label, with no behaviour.
 */
using UnityEngine;

public class UILabelPlusArguments : MonoBehaviour 
{
	public float posX;
	public float posY;
	public Color32 color;
}
