/*
 * Wraps an entity so a manager can switch it on or off by distance.
 */
using UnityEngine;

public class EntityDisabler : MonoBehaviour
{
    public Vector2 position => transform.position;    

    /// <summary>
    /// This assumes the object starts active, so Set(true) does nothing at first.
    /// </summary>
    bool set = true;

    public void Set(bool a){
        if(set == a) return;
        set = a;
        gameObject.SetActive(set);
    }

}
