/*
 * Exposes the last-awakened instance so Die can call Group on its CanvasGroup with true and 0.15;
 * Die needs Start to have run first.
 */
using TMPro;
using UnityEngine;

public class DeathEffectManager : MonoBehaviour
{
    public static DeathEffectManager Instance;

    public TextMeshProUGUI text;
    CanvasGroup group;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        group = GetComponent<CanvasGroup>();
    }

    public void Die()
    {
        group.Group(true, 0.15f);
    }
}
