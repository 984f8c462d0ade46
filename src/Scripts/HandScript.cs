/*
 * Base for networked hand items; Interact does nothing unless overridden.
 */
using UnityEngine;
using Fusion;

public class HandScript : NetworkBehaviour
{
    public virtual void Interact()
    {

    }
}
