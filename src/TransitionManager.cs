/*
 * Shows the "Loading" scene, waits one second, then loads the requested scene asynchronously,
 * logging its progress each frame until it finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TransitionManager : Singleton<TransitionManager> {
    public void LoadScene(string scene) {
        this.StartCoroutine(LoadNewScene(scene));
    }

    private IEnumerator LoadNewScene(String scene) {
        SceneManager.LoadScene("Loading");

        yield return new WaitForSeconds(1);

        AsyncOperation async = SceneManager.LoadSceneAsync(scene);
        while (!async.isDone) {
            Debug.Log(async.progress);
            yield return null;
        }
    }
}
