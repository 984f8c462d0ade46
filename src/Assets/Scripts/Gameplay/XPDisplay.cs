/*
 * Shows the XP total with a short count-up animation and a temporary signed delta badge. The XP
 * setter calls UpdateText with the old and new totals and Add with their difference. Each call
 * first stops the running animation or hide timer, so only the latest one finishes. Deltas that
 * arrive before the timer ends add up into one badge, which then hides and resets to zero.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class XPDisplay : MonoBehaviour
{
    public static XPDisplay Instance { get; private set; }
    public TextMeshProUGUI text;
    public TextMeshProUGUI additionText;
    public CanvasGroup additionGroup;

    private Coroutine upd;

    private Coroutine addCoroutine;

    private int curAdd;
    
    private void Awake()
    {
        Instance = this;
        // Draws the current XP at once, since from and to are equal.
        UpdateText(Inventory.XP, Inventory.XP);
    }

    public void UpdateText(int from, int to)
    {
        if (upd != null)
        {
            StopCoroutine(upd);
            upd = null;
        }
        
        text.text = $"{from}";
        upd = StartCoroutine(Loop());
        
        IEnumerator Loop()
        {
            // Ten steps of (to - from) / 10 each, so 100 to 150 shows 105, 110 and so on up to
            // 150. The waits grow by 0.03 s per step, from 0 to 0.27 s and about 1.35 s in all, so
            // the count slows near the target.
            const int iterations = 10;
            var num = (to - from);
            float v = from;
            for (int i = 0; i < iterations; i++)
            {
                v += (float) num / iterations;
                text.text = $"{Mathf.Round(v)} xp";
                yield return new WaitForSeconds(0.1f * (i * 0.3f));
            }
            text.text = $"{to} xp";
            upd = null;
        }
    }

    public void Add(int a)
    {
        curAdd += a;
        
        if (addCoroutine != null)
        {
            StopCoroutine(addCoroutine);
            addCoroutine = null;
        }

        // Shows the sign separately from the absolute value, so a total of -30 reads "- 30". A
        // zero total gets no sign.
        string sym = "";
        if (curAdd != 0)
            sym = curAdd > 0 ? "+" : "-";

        additionText.text = $"{sym} {Mathf.Abs(curAdd)}";
        additionGroup.Group(true);

        addCoroutine = this.DOAfter(() =>
        {
            curAdd = 0;
            additionGroup.Group(false);
            addCoroutine = null;
        }, 1);
    }
}
