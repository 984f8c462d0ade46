/*
 * Turns mouse or stick aim into a world-space direction and a hand rotation, and turns scroll into
 * camera zoom, for the player holding state authority. Init must run before Update does anything,
 * because it subscribes the input callbacks and caches the state manager, movement and networked
 * child. While swimming, the cursor marker still follows the aim, but direction and rotation stop
 * updating.
 */
using Cinemachine;
using DG.Tweening;
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerHand : MonoBehaviour
{
    InputMaster input;
    public ItemObj heldItem;
    public CinemachineVirtualCamera vcam;
    SpriteRenderer sr;
    Animator anim;
    Player player;
    PlayerStateManager psm;
    PlayerMovement movement;
    NetworkGameobject child;

    public Transform TmousePos;

    bool initialized;

    Fusion.NetworkObject net;
    void Start()
    {
        // The search starts from the parent transform, so the first NetworkObject on it or above
        // it is used.
        net = transform.parent.GetComponentInParent<Fusion.NetworkObject>();
    }
    public void Init(Player _player) 
    {
        input = InputManager.Input;
        input.Player.AimMouse.performed += AimMouse;
        input.Player.AimController.performed += AimController;
        input.Player.Scroll.started += Scroll;
        input.Player.Scroll.canceled += ScrollGone;
        zoom = vcam.m_Lens.OrthographicSize;
        sr = GetComponentInChildren<SpriteRenderer>();
        anim = GetComponentInChildren<Animator>();
        player = _player;
        psm = player.StateManager;
        movement = player.Movement;
        child = transform.GetChild(0).GetComponent<NetworkGameobject>();
        initialized = true;
    }

    Vector2 aim;
    [DisplayWithoutEdit]
    public float angle;
    [DisplayWithoutEdit]
    public float scroll;
    [DisplayWithoutEdit]
    public Vector2 dir;
    public Vector3 DIR => dir;

    public float minZoom = 4;
    public float maxZoom = 9;
    float zoom;

    void AimMouse(InputAction.CallbackContext ctx)
    {
        aim = ctx.ReadValue<Vector2>();
    }

    /// <summary>
    /// Stick input below 0.5 is ignored, so aim keeps its last value. Otherwise the point 5 units
    /// along the stick from the hand becomes a screen point, matching the screen-space aim of the
    /// mouse.
    /// </summary>
    void AimController(InputAction.CallbackContext ctx)
    {
        var v = ctx.ReadValue<Vector2>();
        if (v.magnitude < 0.5f) return;
        aim = Camera.main.WorldToScreenPoint(transform.Pos() + v.normalized * 5);
    }
    void Scroll(InputAction.CallbackContext ctx)
    {
        scroll = ctx.ReadValue<float>();
    }

    /// <summary>
    /// Zeroing on cancel stops Update from zooming once scrolling ends.
    /// </summary>
    void ScrollGone(InputAction.CallbackContext ctx)
    {
        scroll = 0;
    }

    private void Update()
    {
        if (!net.HasStateAuthority) return;
        if (!initialized) return;

        // Each frame, zoom drops by 0.01 per scroll unit, so a scroll of 120 lowers it by 1.2,
        // clamped to 4 to 9 by default. The lens then eases toward that value.
        zoom -= scroll * 0.01f;
        zoom = Mathf.Clamp(zoom, minZoom, maxZoom);
        vcam.m_Lens.OrthographicSize = Mathf.Lerp(vcam.m_Lens.OrthographicSize, zoom, 5 * Time.deltaTime);

        child.Active = !psm.swimming && !movement.inVoid;

        Vector2 worldPosition = Camera.main.ScreenToWorldPoint(aim);

        TmousePos.position = worldPosition;
        
        if(psm.swimming) return;

        worldPosition.x -= transform.position.x;
        worldPosition.y -= transform.position.y;
        dir = worldPosition.normalized;
        {
            // Without rotate, dir still updates but the hand keeps its current rotation.
            if (!rotate) return;
            // For an aim offset of (0, 1) the angle is 90 degrees, pointing the hand straight up.
            angle = Mathf.Atan2(worldPosition.y, worldPosition.x) * Mathf.Rad2Deg;
            transform.eulerAngles = new Vector3(0, 0, angle);
        }
    }

    public bool rotate;

    public void StopRotating()
    {
        rotate = false;
        transform.eulerAngles = Vector3.zero;
    }
    /// <summary>
    /// Applies the aim at once instead of waiting for the next Update.
    /// </summary>
    public void Rotate()
    {
        rotate = true;
        Vector2 worldPosition = Camera.main.ScreenToWorldPoint(aim);

        TmousePos.position = worldPosition;

        worldPosition.x -= transform.position.x;
        worldPosition.y -= transform.position.y;
        dir = worldPosition.normalized;

        angle = Mathf.Atan2(worldPosition.y, worldPosition.x) * Mathf.Rad2Deg;
        transform.eulerAngles = new Vector3(0, 0, angle);
    }
}
