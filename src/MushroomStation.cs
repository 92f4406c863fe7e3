/*
 * Mushroom patch that locks the player, plays its active animation and pays out a mushroom item.
 * With minigames enabled, a coroutine shows a random arrow prompt for each step and waits for that
 * key, and a wrong key costs a short pause and a new prompt. Without minigames a two-second timer
 * is used instead. FinishedTask resets the step count, gives the item, returns the animator to
 * idle and unlocks the player.
 */
using System.Collections;
using System.Collections.Generic;
using TorvaLix;
using UnityEngine;
using UnityEngine.UI;

public class MushroomStation : Station
{
    private const float kWaitTime = 2.0f;

    [SerializeField] private ProgressBar _progressBar = null;
    [SerializeField] private NotificationBubble _notificationBubble = null;

    /// <summary>
    /// Correct presses needed per mushroom; copied into _stepsLeft at Start and after every finish.
    /// </summary>
    public int numTaskSteps = 3;
    public string kPrefabPath = "Items/Mushroom";

    private int _stepsLeft = 0;

    protected virtual void Start()
    {
        _stepsLeft = numTaskSteps;
    }

    public override bool CanInteract(Player player)
    {
        return player.HeldItem == null && _lockedPlayer == null;
    }

    public override void Interact(Player player)
    {
        LockPlayer(player);
        GetComponent<Animator>().Play("active");

        if (Settings.MinigamesEnabled)
        {
            StartMushroomGame();
        }
        else
        {
            _progressBar.StartTimer(kWaitTime, FinishedTask);
        }
    }

    private void FinishedTask()
    {
        print("Finished Task!");
        _stepsLeft = numTaskSteps;
        Item item = Utils.InstantiatePrefab<Item>(kPrefabPath);
        item.transform.position = this.transform.position;
        _lockedPlayer.PickUp(item);
        GetComponent<Animator>().Play("idle");
        UnlockPlayer();
    }

    private KeyCode GetRandKey()
    {
        // Integer Random.Range excludes the length, so every index is valid.
        int idx = Random.Range(0, promptKeys.Length);
        return promptKeys[idx];
    }

    private void StartMushroomGame()
    {
        print("Start Mushroom Game");
        StartCoroutine(MushroomGame());
    }

    private IEnumerator MushroomGame()
    {
        print("In Mushroom Game steps left to completion:" + _stepsLeft);
        while (_stepsLeft > 0)
        {
            KeyCode promptKey = GetRandKey();
            print("promptKey: " + promptKey);
            _notificationBubble.Show(IconName(promptKey));
            // Loops once per frame until the prompted key is pressed; a wrong press is handled
            // inside the loop, so it never counts as a step.
            while (!_lockedPlayer.PressedPromptKey(promptKey))
            {
                if (_lockedPlayer.PressedWrongKey(promptKey))
                {
                    AudioManager.PlaySound("Sfx/mistake");
                    var miss = Utils.InstantiatePrefab("Effects/MissEffect");
                    miss.transform.position = _notificationBubble.transform.position;
                    _notificationBubble.Hide();
                    // kWaitTime / 4 gives a 0.5-second pause with the bubble hidden before a new
                    // prompt appears.
                    yield return new WaitForSeconds(kWaitTime / 4.0f);
                    promptKey = GetRandKey();
                    _notificationBubble.Show(IconName(promptKey));
                }
                yield return null;
            }
            _stepsLeft--;
            var particles = Utils.InstantiatePrefab("Effects/SmallParticles");
            particles.transform.position = _notificationBubble.transform.position;
            AudioManager.PlaySound(string.Format("Sfx/shuffle_0{0}", Random.Range(1, 4)));
            _notificationBubble.Hide();

            // The 0.5-second pause comes only between steps, and FinishedTask runs at once after
            // the last. With 3 steps that makes two pauses, plus one for each mistake.
            if (_stepsLeft > 0)
            {
                yield return new WaitForSeconds(kWaitTime / 4.0f);
            }
        }
        FinishedTask();
    }

    /// <summary>
    /// Maps each arrow key to its highlighted icon and any other key to an empty string. GetRandKey
    /// picks only from promptKeys, which Station sets to these four arrows.
    /// </summary>
    string IconName(KeyCode promptKey)
    {
        switch (promptKey)
        {
            case KeyCode.LeftArrow:
            return "Icons/LeftHighlighted";
            case KeyCode.RightArrow:
            return "Icons/RightHighlighted";
            case KeyCode.UpArrow:
            return "Icons/UpHighlighted";
            case KeyCode.DownArrow:
            return "Icons/DownHighlighted";
        }
        return string.Empty;
    }
}
