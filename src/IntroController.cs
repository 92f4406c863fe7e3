/*
 * Loads the menu scene at start, then disables itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class IntroController : MonoBehaviour
{


    void Start()
    {
        SceneManager.LoadScene("MenuScene");
        enabled = false;
    }
}
