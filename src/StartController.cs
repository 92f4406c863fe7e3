/*
 * After the splash screen finishes, loads the copy-protection scene if CopyProtection.HasViolation
 * flags the listed hosts, otherwise the intro scene.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using TorvaLix;

public class StartController : MonoBehaviour
{
    void Update()
    {
        if (!SplashScreen.isFinished)
        {
            return;
        }
        string[] hosts = { "studio-one.example", "studio-two.example", "studio-three.example", "localhost" };
        if (CopyProtection.HasViolation(hosts))
        {
            SceneManager.LoadScene("CopyProtectScene");
        }
        else
        {
            SceneManager.LoadScene("IntroScene");
        }
        // Disabling stops Update from requesting the load again on later frames.
        enabled = false;
    }
}
