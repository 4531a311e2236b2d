/*
 * Shows and hides a loading overlay through static methods that use the last started instance;
 * while it is shown, a ten-second coroutine reveals the connection-problem object unless
 * TurnOffLoader stops it first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoaderController : MonoBehaviour {
    public static GameObject LoaderParent;
    public GameObject ConnectionProblem;

    public static LoaderController instance;

    void Start () {
        instance = this;
        LoaderParent = transform.FindChild("LoaderParent").gameObject;
    }
    
    public static void TurnOnLoader () {
        LoaderParent.SetActive(true);
        // Started by name so that TurnOffLoader can stop it with StopCoroutine and the same
        // string.
        instance.StartCoroutine("CheckConnection");
    }

    public IEnumerator CheckConnection () {
        yield return new WaitForSeconds(10f);
        ConnectionProblem.SetActive(true);
    }

    public static void TurnOffLoader (GameObject go) {
        Debug.Log ("TURNED OFF BY " + go.name);
        LoaderParent.SetActive(false);
        instance.ConnectionProblem.SetActive(false);
        instance.StopCoroutine("CheckConnection");
    }
}
