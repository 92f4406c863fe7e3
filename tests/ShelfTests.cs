/*
 * Storing the held item on a shelf keeps it out of the loose items anyone can pick up, and a
 * second interact on the shelf puts it back in the hand.
 */
using UnityEngine;
using Xunit;

public class ShelfTests
{
    [Fact]
    public void AStoredItemIsNoLongerLooseAndComesBackToTheHand()
    {
        Play.Level();
        var shelf = Play.Find<ShelveStation>();
        Item flan = Play.Take(Play.Find<FlanStation>());
        Play.At(0, shelf);
        Play.Interact();

        Assert.Same(flan, shelf.StoredItem);
        Assert.Null(Play.Player(0).HeldItem);
        Assert.False(flan.CanBePickedUp());

        Play.Interact();
        Assert.Same(flan, Play.Player(0).HeldItem);
        Assert.Null(shelf.StoredItem);
    }
}
