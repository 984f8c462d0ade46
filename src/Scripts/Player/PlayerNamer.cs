/*
 * Writes a player's name into the linked text.
 */
using TMPro;
using UnityEngine;

public class PlayerNamer : MonoBehaviour
{
    public TextMeshProUGUI text;

    public void UpdateName(string name)
    {
        text.text = name;
    }
}
