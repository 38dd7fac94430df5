using UnityEngine;

public class QuestionMarkCtrl : MonoBehaviour
{
    [HideInInspector]
    public QuestionMarkLogic questUILogic;

    // Use this for initialization
    void Start()
    {

    }
}
