/*
 * Holds one pickup notice's image, text and canvas group; Init sets the sprite and text, then
 * calls Group(true).
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ItemPickupSlot : MonoBehaviour
{
    public Image itemSprite;
    public TextMeshProUGUI text;
    public CanvasGroup group;
    public void Init(string content, Sprite sprite)
    {
        itemSprite.sprite = sprite;
        text.text = content;
        group.Group(true);   
    }
}
