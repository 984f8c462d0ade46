/*
 * Displays a debug FPS counter. ToggleDebug input shows or hides the text and starts or stops a
 * coroutine that refreshes it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.InputSystem;

public class FPSText : MonoBehaviour
{
   TextMeshProUGUI text;
   bool troll;
   Coroutine update;
   bool open;

   private void Start() {
		InputMaster im = InputManager.Input;
		im.UI.ToggleDebug.started += Toggle;
		im.UI.PauseEditor.started += Pause;
		text = GetComponent<TextMeshProUGUI>();
	}
	
	IEnumerator UPDTEXT(){
		while(true){
			// The value is truncated from the unscaled frame time. A 0.016 s frame shows 62.
			text.text = $"{(int)(1/Time.unscaledDeltaTime)}";
			yield return new WaitForSeconds(0.5f);
		}
	}

	/// <summary>
	/// The text's visibility and the refresh coroutine are kept in step by the open flag.
	/// </summary>
	void Toggle(InputAction.CallbackContext c){
		open = !open;
		text.enabled = open;
		if(open) update = StartCoroutine(UPDTEXT());
		else if(update != null){
			StopCoroutine(update);
			update = null;
		}
	}

	void Pause(InputAction.CallbackContext c){
	}

	private void OnDisable(){
		// The Toggle handler is detached so the input action no longer calls into a disabled
		// object.
		InputManager.Input.UI.ToggleDebug.started -= Toggle;
	}

}
