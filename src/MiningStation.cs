/*
 * Mining spot that locks the player and pays out a crystal item. With minigames enabled, a
 * coroutine requires numTaskSteps interact presses; otherwise a two-second progress-bar timer
 * runs. Both paths end in FinishedTask, which resets the step count, gives the crystal to the
 * locked player and unlocks them.
 */
using System.Collections;
using System.Collections.Generic;
using TorvaLix;
using UnityEngine;
using UnityEngine.UI;

public class MiningStation : Station
{
    private const string kPrefabPath = "Items/Crystal";
    private const string kMiningIconPath = "Icons/PickAxe";
    private const float kWaitTime = 2.0f;
    private const float kEndDelay = 0.5f;

    [SerializeField] private ProgressBar _progressBar = null;
    [SerializeField] private NotificationBubble _notificationBubble = null;

    /// <summary>
    /// Presses needed per crystal; Start and FinishedTask copy it into _stepsLeft.
    /// </summary>
    public int numTaskSteps = 20;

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
        // LockPlayer clears the player's interact flag, so the press that started mining does not
        // count as a step.
        LockPlayer(player);

        if (Settings.MinigamesEnabled)
        {
            StartMiningGame();
        }
        else
        {
            _progressBar.StartTimer(kWaitTime, FinishedTask);
        }
    }

    private void FinishedTask()
    {
        print("Mining Finished Task!");
        _stepsLeft = numTaskSteps;
        Item item = Utils.InstantiatePrefab<Item>(kPrefabPath);
        item.transform.position = this.transform.position;
        _lockedPlayer.PickUp(item);
        UnlockPlayer();
    }

    private void StartMiningGame()
    {
        print("Start Mining Game");
        StartCoroutine(MiningGame());
    }

    /// <summary>
    /// Each step waits for InputPressInteract, then yields a frame before the next check so the
    /// flag is not read twice in the same frame; the last step skips that yield. With 20 steps, 20
    /// presses on separate frames are needed, after which the bubble hides and a 0.5-second pause
    /// comes before the reward.
    /// </summary>
    private IEnumerator MiningGame()
    {
        print("In Mining Game steps left to completion:" + _stepsLeft);
        _notificationBubble.Show(kMiningIconPath);

        while (_stepsLeft > 0)
        {
            while (!_lockedPlayer.InputPressInteract)
            {
                yield return null;
            }
            _stepsLeft--;
            if (_stepsLeft > 0)
            {
                yield return null;
            }
        }
        _notificationBubble.Hide();
        yield return new WaitForSeconds(kEndDelay);
        FinishedTask();
    }
}
