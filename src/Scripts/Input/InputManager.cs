/*
 * Creates one shared InputMaster and enables it before the first scene loads.
 */
using UnityEngine;

public static class InputManager
{
    public static InputMaster Input { get; private set; }

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Init()
    {
        Input = new InputMaster();
        Input.Enable();
    }
}
