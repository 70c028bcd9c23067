/*
 * Loads the Main scene in the background but holds activation: text appears after 2 seconds, and
 * the switch happens after 4.5 seconds once loading is nearly done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour
{
    AsyncOperation asyncOperation;
    public GameObject loadText;
    // Start is called before the first frame update
    void Start()
    {
        loadText.SetActive(false);
        StartCoroutine(Load());
        // This works because StartCoroutine runs Load up to its first yield, which assigns
        // asyncOperation before this line.
        asyncOperation.allowSceneActivation = false;

    }

    private void Update()
    {
        if (Time.timeSinceLevelLoad >= 2f)
        {
            loadText.SetActive(true);
        }
        // Unity holds progress at 0.9 while activation is off, so passing 0.8 means loading is
        // finished.
        if (Time.timeSinceLevelLoad >= 4.5 && asyncOperation.progress > 0.8f)
        {
            asyncOperation.allowSceneActivation = true;
        }
    }

    IEnumerator Load()
    {
       
        yield return asyncOperation = SceneManager.LoadSceneAsync("Main");


    }

}
