/*
 * On awake, fills the input field with a fixed prefix character and a random name, rerolled until
 * it has no middle dot.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Rename : MonoBehaviour
{
    public InputField inputText;
    void Awake()
    {
        string name = Util.GetRandomName();
        while (name.IndexOf('·') > -1)
        {
            name = Util.GetRandomName();
        }

        inputText.text = "森"+name;
    }
}
