/*
 * Shows a given string in one Text component.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_PatrolCooltime : MonoBehaviour {

    [SerializeField]
    private Text myText;

    public void SetText(string str)
    {
        myText.text = str;
    }
}
