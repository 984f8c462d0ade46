/*
 * Shows a short message on a persistent UI element and hides it after a delay. CantDo sets the
 * text, restarts the hide timer, and passes true to Group. CantCoroutine passes false once the
 * wait ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.InputSystem;

public class CantDoThat : MonoBehaviour
{
    public static CantDoThat instance;

    TextMeshProUGUI cantText;
    CanvasGroup cantGroup;

    Coroutine cant;

    private void Start(){
    	cantText = GetComponentInChildren<TextMeshProUGUI>();
    	cantGroup = GetComponentInChildren<CanvasGroup>();
    }

    private void Awake(){
    	instance = this;
    	// The object survives scene loads, so the static instance stays valid across scenes.
    	DontDestroyOnLoad(gameObject);
    }

    public void CantDo(string text, float wait = 0.75f){
    	cantText.text = text;
    	// Stopping the earlier timer keeps a previous message's hide from firing early and cutting
    	// off the new one.
    	if(cant != null){
    		StopAllCoroutines();
    		cant = null;
    	}
    	
    	cant = StartCoroutine(CantCoroutine(wait));
    	cantGroup.Group(true);
    }

    IEnumerator CantCoroutine(float del){
    	yield return new WaitForSeconds(del);
    	cantGroup.Group(false);
    }




}
