/*
 * Exposes the loading screen through a static instance. SetText changes its label. FadeToUnload
 * fades the canvas group out over 0.3 seconds, and in the callback passed to Group it
 * asynchronously unloads the scene named WorldLoading.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public class WorldLoadingManager : MonoBehaviour
{
    public static WorldLoadingManager instance;
    public TextMeshProUGUI text;
    public CanvasGroup group;
    

    private void Awake()
    {
        instance = this;
    }

    public void SetText(string txt)
    {
        text.text = txt;
    }

    public void FadeToUnload()
    {
        group.Group(false, 0.3f, () =>
        {
            SceneManager.UnloadSceneAsync("WorldLoading");
        });
    }
}
