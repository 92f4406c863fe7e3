/*
 * Two tests play a level that has a delivery station and read the game's state after each step.
 * The first waits until a crow appears and its request shows, reads which potion is wanted from
 * the request icon's sprite name, and hands that potion over: the crow takes it and later goes
 * away. The second holds a flan at the station and checks that it is refused and nothing is
 * counted.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DeliveryTests
{
    [Fact]
    public void CrowRequestsAPotionAndFliesOffWithIt()
    {
        Play.Level();
        var delivery = Play.Find<DeliveryStation>();
        Host.RunLine("x10");
        GameObject crow = delivery.Bird;
        Assert.NotNull(crow);
        // At this point the crow has appeared, but no request UI exists yet.
        Assert.Empty(Object.FindObjectsOfType<RequestUi>());
        Host.RunLine("x20");
        string icon = Play.Find<RequestUi>().GetComponentsInChildren<Image>()[0].sprite.name;
        // Single throws unless exactly one requested id has this image path, so the icon paths of
        // the ids in kRequests must differ from each other.
        Item.IdType request = Scenes.kRequests.Single(id => Item.kItemImagePaths[id] == icon);

        Player player = Play.Hold(request, delivery);
        Item potion = player.HeldItem;
        Play.Interact();

        Assert.Null(player.HeldItem);
        // A taken potion is reparented to the crow, so it moves with the bird.
        Assert.Equal(crow.transform, potion.transform.parent);
        Assert.Equal(1, GameController.Instance.PotionCount);
        Host.RunLine("x200");
        // The overloaded == is true for a destroyed object, while Assert.Null only checks for a
        // null reference and would fail here.
        Assert.True(crow == null);
    }

    [Fact]
    public void AnUnrequestedPotionIsRefused()
    {
        Play.Level();
        var delivery = Play.Find<DeliveryStation>();
        Host.RunLine("x30");
        Player player = Play.At(0, delivery);
        Item flan = Play.Take(Play.Find<FlanStation>());
        Play.At(0, delivery);
        Play.Interact();

        // A refused item stays in the player's hand as the same object.
        Assert.Same(flan, player.HeldItem);
        Assert.Equal(0, GameController.Instance.PotionCount);
    }
}
