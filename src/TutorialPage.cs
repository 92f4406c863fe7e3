/*
 * Keeps game time frozen while shown; either player's interact press restores normal time, plays a
 * sound and hides the page.
 */
using UnityEngine;
using TorvaLix;

public class TutorialPage : MonoBehaviour
{
    void Update()
    {
        Time.timeScale = 0;

        var shouldContinue = Input.GetButtonDown("p0interact") || Input.GetButtonDown("p1interact");

        if (shouldContinue)
        {
            Time.timeScale = 1;
            AudioManager.PlaySound("Sfx/wand_0" + Random.Range(1, 4));
            gameObject.SetActive(false);
        }

    }
}
