/*
 * Upgrades a carried ingredient: a player holding a mushroom or bat wing is locked here, runs a
 * minigame or a timed progress bar, then has the ingredient swapped for its improved prefab and is
 * unlocked.
 */
using UnityEngine;
using UnityEngine.UI;
using TorvaLix;

public class BottleStation : Station
{
    const string kPrefabPath = "Items/Spell";
    const float kWaitTime = 2;

    [SerializeField] ProgressBar _progressBar;
    [SerializeField] Minigame _minigame;

    /// <summary>
    /// The station serves one player at a time, and only for the two ingredients that Finished
    /// knows how to replace.
    /// </summary>
    public override bool CanInteract(Player player)
    {
        return _lockedPlayer == null && player.HeldItem != null && (player.HeldItem.Id == Item.IdType.Mushroom || player.HeldItem.Id == Item.IdType.BatWing);
    }

    public override void Interact(Player player)
    {
        LockPlayer(player);

        // Both paths report completion through the same Finished callback, so the swap runs once
        // whichever one is used.
        if (Settings.MinigamesEnabled)
		{
            _minigame.StartGame(player, Finished);
        }
        else
		{
            _progressBar.StartTimer(kWaitTime, Finished);
        }

        GetComponent<Animator>().Play("book_active", 0, 0);
    }

    /// <summary>
    /// Completion callback; it relies on the locked player still holding the ingredient checked in
    /// CanInteract.
    /// </summary>
    void Finished()
    {
        Item newItem = null;
        if (_lockedPlayer.HeldItem.Id == Item.IdType.Mushroom)
		{
            newItem = Utils.InstantiatePrefab<Item>("Items/BetterMushroom");
        }
        if (_lockedPlayer.HeldItem.Id == Item.IdType.BatWing)
        {
            newItem = Utils.InstantiatePrefab<Item>("Items/BetterBatWing");
        }
        newItem.transform.position = transform.position;
        // The old item is destroyed and the hand cleared before PickUp, which then tweens the new
        // item from the station's position to the player.
        Destroy(_lockedPlayer.HeldItem.gameObject);
        _lockedPlayer.HeldItem = null;
        _lockedPlayer.PickUp(newItem);

        GetComponent<Animator>().Play("book_idle", 0, 0);

        UnlockPlayer();
    }
}
