/*
 * Runs a given action once after a delay in seconds via a coroutine, and registers itself in
 * StateController on Awake.
 */
using System.Collections;
using Assets.Scripts;
using UnityEngine;

public class WaitController : MonoBehaviour {
    // Use this for initialization

    private void Awake()
    {
        StateController.WaitController = this;
    }

    // Update is called once per frame
    private void Update () {
	
	}

    public void Wait(float waitDelay, System.Action action)
    {
        StartCoroutine(_waitCoroutine(waitDelay, action));
    }

    public IEnumerator _waitCoroutine(float waitDelay, System.Action action)
    {
        yield return new WaitForSeconds(waitDelay);
        // A null action throws only here, after the delay.
        action.Invoke();
    }
}
