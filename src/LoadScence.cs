/*
 * Waits WaitTime seconds after the object starts, then loads the scene named ScenceName through
 * SceneManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
public class LoadScence : MonoBehaviour
{
    [SerializeField]
    float WaitTime;
    [SerializeField]
    string ScenceName;
    private void Start()
    {
        StartCoroutine(Load());
    }
    IEnumerator Load()
        {
        // WaitForSeconds counts scaled time, so a timeScale of zero holds the load.
        yield return new WaitForSeconds(WaitTime);
        SceneManager.LoadScene(ScenceName);
    }
}
