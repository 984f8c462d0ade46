/*
 * Drives a health slider plus a trailing slider that DOTween moves toward the new value over 0.7
 * seconds. It tints the trailing fill by damage type from named colour entries. Only a bar marked
 * isPlayer registers as Instance and has its width set to the maximum HP.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HealthBarScript : MonoBehaviour
{
    [System.Serializable]
    public class ColorName
    {
        public string name;
        public Color color = Color.white;
    }
    
    public static HealthBarScript Instance;

    public bool isPlayer;
    public Slider slider;
    
    [Header("Smooth")] 
    public Slider smoothSlider;
    public Image sslImage;

    RectTransform rect;
    bool init;

    public List<ColorName> cnames;

    private void Awake()
    {
        if (!isPlayer) return;
        Instance = this;
    }

    void Init()
    {
        rect = GetComponent<RectTransform>();
        init = true;
    }

    public void UpdateHP(int hp, int max, DamageInfo info = null)
    {
        if (!init) Init();

        if (info == null)
            info = new DamageInfo();

        slider.maxValue = max;
        slider.value = hp;

        // cnames needs a "Normal" entry, since Find returns null otherwise; burn takes precedence
        // over freeze when both are set.
        Color c = cnames.Find(x => x.name == "Normal").color;
        if (info.burn)
            c = cnames.Find(x => x.name == "Burn").color;
        else
        if (info.freeze)
            c = cnames.Find(x => x.name == "Freeze").color;

        sslImage.color = c;

        smoothSlider.maxValue = max;
        smoothSlider.DOValue(hp, 0.7f);

        if (!isPlayer) return;

        rect.sizeDelta = new Vector2(max, rect.sizeDelta.y);
    }

}
