/*
 * Timed capture: interacting locks the player to the station and starts the capture bar's timer.
 * When the timer runs out, FinishedTask gives the locked player a lizard tail and releases them.
 */
using System.Collections;
using System.Collections.Generic;
using TorvaLix;
using UnityEngine;
using UnityEngine.UI;

public class LizardStation : Station
{
    private const string kPrefabPath = "Items/LizardTail";
    private const float kWaitTime = 2.0f;
    private const float kEndDelay = 0.5f;

    [SerializeField] private CaptureBar _captureBar = null;
    [SerializeField] private NotificationBubble _notificationBubble = null;

    public override bool CanInteract(Player player)
    {
        // One player at a time, and only with empty hands, since the tail is handed to them at the
        // end.
        return player.HeldItem == null && _lockedPlayer == null;
    }

    public override void Interact(Player player)
    {
        LockPlayer(player);
        _captureBar.StartTimer(kWaitTime, FinishedTask);
    }

    private void FinishedTask()
    {
        print("Captured Lizard!");
        Item item = Utils.InstantiatePrefab<Item>(kPrefabPath);
        item.transform.position = this.transform.position;
        // Reads _lockedPlayer, so the item must be handed over before UnlockPlayer clears it.
        _lockedPlayer.PickUp(item);
        UnlockPlayer();
    }

    private void StartLizardGame()
    {
        print("Start Lizard Game");
        StartCoroutine(LizardGame());
    }

    private IEnumerator LizardGame()
    {
        print("In Lizard Game.");
        yield return null;
    }
}
