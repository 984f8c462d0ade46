/*
 * Exposes the current scene's world. The last SceneInformation to run Awake becomes the instance.
 */
using UnityEngine;

public class SceneInformation : MonoBehaviour
{
    public static SceneInformation instance;
    public WorldObj world;

    private void Awake()
    {
        instance = this;
    }
}
