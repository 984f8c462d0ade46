/*
 * Shows the current world's name and loads another world's scene on request. Travelling to the
 * world already loaded is refused with a message. Otherwise the CanvasGroup tweens are killed, the
 * game is saved, the target becomes the current world, and its scene replaces all loaded scenes.
 */
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TravelMenu : MonoBehaviour
{
    public TextMeshProUGUI currentWorld;

    private void Start()
    {
        currentWorld.text = "Current World: " + SaveSlot.CurrentWorld.name;
    }

    public void TravelTo(WorldObj world)
    {
        if (world == SceneInformation.instance.world)
        {
            CantDoThat.instance.CantDo("Can't travel to the same world...", 1);
            return;
        }
        
        // Stops DOTween tweens on every CanvasGroup in the scene before the single-mode load
        // destroys those objects.
        FindObjectsOfType<CanvasGroup>().ToList().ForEach(x =>x.DOKill());
        // Saved before CurrentWorld changes, so the save is made while the old world is still
        // current.
        GameManager.Instance.Save();
        SaveSlot.CurrentWorld = world;
        
        SceneManager.LoadScene(world.Scene, LoadSceneMode.Single);
    }
}
