/*
 * When the animator enters a state using this behaviour, it copies that state's configured flag
 * into the animator's "CanHit" bool.
 */
using UnityEngine;

public class CanHit : StateMachineBehaviour
{
	public bool CanHitDuringThisAnimation;

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetBool("CanHit", CanHitDuringThisAnimation);
	}

}
