using UnityEngine;
using LitJson;
using EnumType;

public class GoldDonateUI : MonoBehaviour
{
}
