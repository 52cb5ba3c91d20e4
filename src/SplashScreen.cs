/*
 * Waits delayTime seconds after the scene starts, then loads the scene named Init.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashScreen : MonoBehaviour {

    public int delayTime = 2;

    private void Start() {
        StartCoroutine(GoGame());
    }

    private IEnumerator GoGame() {
        yield return new WaitForSeconds(delayTime);
        SceneManager.LoadScene("Init");
    }
}
