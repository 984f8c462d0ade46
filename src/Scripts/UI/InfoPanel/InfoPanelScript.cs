/*
 * Shows an item's name and description in a panel that is toggled through its CanvasGroup's Group
 * call and moved to a given position; Show and SetPos need Start to have run.
 */
using TMPro;
using UnityEngine;

public class InfoPanelScript : MonoBehaviour
{
    CanvasGroup group;
    RectTransform rect;
    public TextMeshProUGUI title;
    public TextMeshProUGUI desc;

    private void Start()
    {
        group = GetComponent<CanvasGroup>();
        rect = GetComponent<RectTransform>();
    }

    public void UpdateItem(ItemObj item)
    {
        title.text = item.name;
        desc.text = item.description;
    }

    public void Show(bool a)
    {
        group.Group(a, 0.15f);
    }

    public void SetPos(Vector2 pos)
    {
        rect.position = pos;
    }
}
