/*
 * Forwards a scene name to the shared TransitionManager instance's LoadScene method.
 */
using UnityEngine;

public class TransitionTrigger : MonoBehaviour {

    public void LoadScene(string scene) {
        Singleton<TransitionManager>.Instance.LoadScene(scene);
    }
}
