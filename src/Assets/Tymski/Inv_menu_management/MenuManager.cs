/*
 * Runs the main menu: it starts a game online or offline and switches between menu panels. Both
 * play paths load the player's save, or a new SaveSlot if none exists. They then set the current
 * world from the save and load that world's scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using WebSocketSharp;

public class MenuManager : MonoBehaviour
{
    public List<CanvasGroup> Menus;

    SaveSlot Load()
    {

        var save = new SaveSlot();
        if (SaveManager.HasKey(LoadingManager.PLAYER_ID))
        {
            save = SaveManager.Load<SaveSlot>(LoadingManager.PLAYER_ID);
        }
        return save;
    }

    public void PlayOnline()
    {
        // Online play needs a non-empty player name; otherwise a notice shows for 0.75 and nothing
        // loads.
        if((LoadingManager.PLAYER_NAME).IsNullOrEmpty())
        {
            CantDoThat.instance.CantDo("Set a name first.", 0.75f);
            return;
        }
        // Online play follows the connection flag; when not connected, it logs an error and stays
        // in the menu.
        LoadingManager.PLAYING_ONLINE = LoadingManager.CONNECTED;
        if(!LoadingManager.PLAYING_ONLINE)
        {
            Debug.LogError("You aren't connected to the internet...");
            return;
        }

        var save = Load();
        var world = save.GetWorld(save.world);
        SaveSlot.CurrentWorld = world;
        SceneManager.LoadScene(world.Scene);
    }

    public void PlayOffline()
    {
        LoadingManager.PLAYING_ONLINE = false;
        
        var save = Load();
        var world = save.GetWorld(save.world);
        SaveSlot.CurrentWorld = world;
        SceneManager.LoadScene(world.Scene);
    }

    public void OpenMenu(string name)
    {
        Menus.ForEach(x => 
        {
            if(x.gameObject.name == name)
                x.Group(true);
            else
                x.Group(false);
        });
    }
}
