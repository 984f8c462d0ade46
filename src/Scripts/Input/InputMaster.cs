/*
 * Groups the input actions into UI and Player sets, each action named by a path string. Enable and
 * Disable switch every listed action together.
 */
using UnityEngine.InputSystem;

public class InputMaster
{
    public readonly UIActions UI = new UIActions();
    public readonly PlayerActions Player = new PlayerActions();

    /// <summary>
    /// Builds a new array on each call. An action added to UIActions or PlayerActions but left out
    /// of this list is never switched by Enable or Disable.
    /// </summary>
    InputAction[] All => new[] { UI.Inventory, UI.Map, UI.ToggleDebug, UI.PauseEditor, Player.AimMouse, Player.AimController, Player.Scroll, Player.Interact };

    public void Enable()
    {
        foreach (var a in All) a.Enable();
    }

    public void Disable()
    {
        foreach (var a in All) a.Disable();
    }

    public class UIActions
    {
        public readonly InputAction Inventory = new InputAction("UI/Inventory");
        public readonly InputAction Map = new InputAction("UI/Map");
        public readonly InputAction ToggleDebug = new InputAction("UI/ToggleDebug");
        public readonly InputAction PauseEditor = new InputAction("UI/PauseEditor");
    }

    public class PlayerActions
    {
        public readonly InputAction AimMouse = new InputAction("Player/AimMouse");
        public readonly InputAction AimController = new InputAction("Player/AimController");
        public readonly InputAction Scroll = new InputAction("Player/Scroll");
        public readonly InputAction Interact = new InputAction("Player/Interact");
    }
}
