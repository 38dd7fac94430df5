/*
 * Declares GoldDonateUI, a MonoBehaviour with no members or behaviour.
 */
using UnityEngine;
using LitJson;
using static EnumType;

public class GoldDonateUI : MonoBehaviour
{
}
