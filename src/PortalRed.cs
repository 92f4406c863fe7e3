/*
 * Pair of portals: giving a held item to one drops it at the other portal's position.
 */
using TorvaLix;
using UnityEngine;

public class PortalRed : Station
{
    private PortalRed _otherPortal;

    /// <summary>
    /// Keeps the last other PortalRed found, so with more than two portals the partner depends on
    /// search order, and with one portal _otherPortal stays null.
    /// </summary>
    protected virtual void Start()
    {
        foreach (PortalRed portal in FindObjectsOfType<PortalRed>())
        {
            if (portal != this)
            {
                _otherPortal = portal;
            }
        }
    }

    public override bool CanInteract(Player player)
    {
        return player.HeldItem != null;
    }

    /// <summary>
    /// Owner and parent are cleared before the move so the item stays at the far portal instead of
    /// following the player.
    /// </summary>
    public override void Interact(Player player)
    {
        // clear owner
        player.HeldItem.Owner = null;
        // unparent
        player.HeldItem.transform.parent = null;

        // play sound
        AudioManager.PlaySound("Sfx/portal");
        // teleport
        player.HeldItem.transform.position = _otherPortal.transform.position;
        // drop item
        player.HeldItem = null;
    }
}
