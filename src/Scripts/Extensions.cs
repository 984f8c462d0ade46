/*
 * Collects extension helpers: interaction tile lookup from assets loaded before the first scene,
 * nearest generated tile by height, delayed actions through coroutines, and CanvasGroup fades.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using System;
using UnityEngine.Tilemaps;
using System.Collections;
using System.Linq;
using UnityEngine.UI;

public static class Extensions
{
    private const string PATH_TO_ITILES = "InteractionTiles";
    private static Dictionary<Tile, InteractionTile> itiles = new Dictionary<Tile, InteractionTile>();
    private static List<InteractionTile> resItiles = new List<InteractionTile>();

    /// <summary>
    /// Runs before any scene loads, so GetITile can find the assets from the first frame.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Init()
    {
        resItiles = Resources.LoadAll<InteractionTile>(PATH_TO_ITILES).ToList();
    }
    public static Vector3Int To3(this Vector2Int v) => new Vector3Int(v.x, v.y, 0);
    public static Vector3 Unround(this Vector3Int v) => new Vector3(v.x, v.y, v.z);

    /// <summary>
    /// Returns the first entry whose place is within 0.01 of h, otherwise the nearest entry closer
    /// than 100. An empty list, or one where every entry is 100 or more away, gives null. For h 0.5
    /// and places 0.2 and 0.45, the entry at 0.45 wins at distance 0.05.
    /// </summary>
    public static GeneratedTiles GetClosest(this List<GeneratedTiles> l, float h)
    {
        GeneratedTiles closest = null;
        float closeNum = 100;

        foreach (var t in l)
        {
            var newNum = Mathf.Abs(h - t.place);
            if(newNum < 0.01f)
                return t;
            if (newNum < closeNum)
            {
                closeNum = newNum;
                closest = t;
            }
        }
        return closest;
    }
    /// <summary>
    /// Returns the first loaded InteractionTile whose tile list holds t, or null if none does.
    /// </summary>
    public static InteractionTile GetITile(this Tile t)
    {
        return resItiles.Find(x => x.tiles.Contains(t));
    }
    


    /// <summary>
    /// The wait runs as a coroutine on beh, so the action is dropped if beh's GameObject is
    /// deactivated or destroyed first.
    /// </summary>
    public static Coroutine DOAfter(this MonoBehaviour beh, Action a, float wait) 
    {
        IEnumerator Execute() 
        {
            yield return new WaitForSeconds(wait);
            a();
        }
        return beh.StartCoroutine(Execute());
    }   
    public static Vector2 Pos(this Transform t) 
    {
        return t.position;
    }
    /// <summary>
    /// Interactivity and raycast blocking switch at once, while only the alpha fades over spd
    /// seconds.
    /// </summary>
    public static void Group(this CanvasGroup group, bool a, float spd = 0.15f, Action onComplete = null)
    {
        if (group == null) return;
        var tween = group.DOFade( a ? 1 : 0, spd);
        group.interactable = a;
        group.blocksRaycasts = a;
        tween.onComplete += () => 
        {
            onComplete?.Invoke();
            tween.Kill(false);
        };
    }
}
