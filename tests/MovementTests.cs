/*
 * Checks walking, falling, the wall, the ladder, carrying and dropping items, dispensers, a
 * station's priority over loose items, portals and two witches reaching for items at once, all in
 * the first level through the Play helpers. Positions are compared to two decimal places against
 * worked distances, using a walking speed of 250/6 units per ten frames. As in the menu, the y
 * axis is inverted: y=-1 means up and y=1 down.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MovementTests
{
    static FlanStation Dispenser(string prefabPath)
    {
        // FlanStation serves more than one dispenser, so they are told apart by prefab path;
        // Single throws if the path matches no station or several.
        return Object.FindObjectsOfType<FlanStation>().Single(s => s.kPrefabPath == prefabPath);
    }

    [Fact]
    public void AWitchWalksFallsToTheFloorAndStopsAtTheWall()
    {
        Play.Level();
        Player player = Play.Player(0);
        Host.RunLine("x10 p0x=-1");
        // Ten frames left from 812.5 cover 250/6 ≈ 41.67 units, about 4.17 per frame.
        Assert.Equal(812.5f - 250f / 6, player.transform.position.x, 2);
        Assert.False(player.GetComponent<SpriteRenderer>().flipX);
        // Only p0 moved, so witch 1 stays at its start of 862.5.
        Assert.Equal(862.5f, Play.Player(1).transform.position.x);
        Host.RunLine("x10 p0x=1");
        // Ten frames right bring the witch back exactly to 812.5, facing right.
        Assert.Equal(812.5f, player.transform.position.x, 2);
        Assert.True(player.GetComponent<SpriteRenderer>().flipX);

        player.transform.position = new Vector3(500, 60, 0);
        Host.RunLine("x10");
        // Ten frames after being lifted to y=60 the witch is falling, neither still up nor yet
        // down.
        Assert.InRange(player.transform.position.y, 1, 59);
        Host.RunLine("x60");
        Assert.Equal(0, player.transform.position.y, 2);

        player.transform.position = new Vector3(30, 0, 0);
        Host.RunLine("x20 p0x=-1");
        // Twenty frames left would cover about 83 units, but the witch stops at x=10.
        Assert.Equal(10, player.transform.position.x, 2);
        Assert.Equal(0, player.transform.position.y, 2);
    }

    [Fact]
    public void UpAtTheLadderClimbsOntoThePlatformButDownAtItsFootDoesNothing()
    {
        Play.Level();
        Player player = Play.Player(0);
        player.transform.position = new Vector3(895, 0, 0);
        // At the ladder's foot, pressing down for ten frames leaves the position unchanged.
        Host.RunLine("x10 p0y=1");
        Assert.Equal(new Vector3(895, 0, 0), player.transform.position);

        Host.RunLine("x40 p0y=-1");
        Host.RunLine("x30");
        // Climbing moves the witch to the ladder's x of 900 and onto the platform at y=100.
        Assert.Equal(900, player.transform.position.x, 2);
        Assert.Equal(100, player.transform.position.y, 2);
    }

    [Fact]
    public void AnItemIsPickedUpCarriedAndDroppedOnItsGridCell()
    {
        Play.Level();
        Player player = Play.Player(0);
        Item flan = Play.Drop(Item.IdType.Flan, 812.5f);
        Play.Interact();
        Assert.Same(flan, player.HeldItem);

        Host.RunLine("x5 p0x=1");
        float x = player.transform.position.x;
        // The carried item rides 5 units ahead of the witch and 40 up.
        Assert.Equal(x + 5, flan.transform.position.x, 2);
        Assert.Equal(40, flan.transform.position.y, 2);

        Play.Interact();
        Assert.Null(player.HeldItem);
        Assert.Null(flan.transform.parent);
        // The witch is near 833.33, so the carried item is near 838.33; on release it lands on the
        // floor at 837.5.
        Assert.Equal(new Vector3(837.5f, 0, 0), flan.transform.position);
        Assert.True(flan.CanBePickedUp());
    }

    [Fact]
    public void ADropOntoATakenCellIsRefused()
    {
        Play.Level();
        Player player = Play.Player(0);
        Item flan = Play.Take(Dispenser("Items/Flan"));
        Item seed = Play.Drop(Item.IdType.Seed, 837.5f);
        // Facing right from 833, a drop here would go to 837.5, where the seed already lies.
        player.transform.position = new Vector3(833, 0, 0);
        Play.Interact();

        Assert.Same(flan, player.HeldItem);
        Assert.Equal(new Vector3(837.5f, 0, 0), seed.transform.position);
        Assert.True(seed.CanBePickedUp());
    }

    [Fact]
    public void AStationIsHighlightedAndServedBeforeALooseItemAtItsSpot()
    {
        Play.Level();
        var station = Dispenser("Items/Flan");
        // The loose item lies at the station's own spot, at x=40.
        Item loose = Play.Drop(Item.IdType.BatWing, 40);
        Play.At(0, station);
        Host.RunLine("x2");
        Material material = station.GetComponent<SpriteRenderer>().material;
        // Two frames beside the station set its material's _Highlight to 1.
        Assert.Equal(1, material.GetFloat("_Highlight"));

        Item held = Play.Take(station);
        Assert.Equal(Item.IdType.Flan, held.Id);
        Assert.NotSame(loose, held);
        Assert.True(loose.CanBePickedUp());
        Assert.Equal(new Vector3(40, 0, 0), loose.transform.position);

        Play.Player(0).transform.position = new Vector3(812.5f, 0, 0);
        Host.RunLine("x2");
        // Once the witch walks away, the highlight goes back to 0.
        Assert.Equal(0, material.GetFloat("_Highlight"));
    }

    [Fact]
    public void DispensersHandTheirItemOnlyToAnEmptyHand()
    {
        Play.Level();
        Assert.Equal(Item.IdType.Flan, Play.Take(Dispenser("Items/Flan")).Id);
        Assert.Equal(Item.IdType.Seed, Play.Take(Play.Find<SeedStation>(), 1).Id);

        var batWing = Dispenser("Items/BatWing");
        // A witch who already holds the seed gets nothing, and no third item appears.
        Assert.Equal(Item.IdType.Seed, Play.Take(batWing, 1).Id);
        Assert.Equal(2, Object.FindObjectsOfType<Item>().Length);

        Play.Player(1).transform.position = new Vector3(862.5f, 0, 0);
        // Player 1 drops the seed at 862.5, which empties the hand so the dispenser hands over.
        Play.Interact(1);
        Assert.Equal(Item.IdType.BatWing, Play.Take(batWing, 1).Id);
    }

    [Fact]
    public void APortalSendsTheHeldItemToTheOtherPortal()
    {
        Play.Level();
        Item flan = Play.Take(Dispenser("Items/Flan"));
        // The red portal at x=740 is chosen because another red portal exists; the item comes out
        // at the other one.
        Play.At(0, Object.FindObjectsOfType<PortalRed>().Single(p => p.transform.position.x == 740));
        Play.Interact();

        Assert.Null(Play.Player(0).HeldItem);
        Assert.Null(flan.transform.parent);
        Assert.Equal(new Vector3(975, 100, 0), flan.transform.position);
        Assert.True(flan.CanBePickedUp());
    }

    [Fact]
    public void TheNearestFreeItemIsTakenNotOneAlreadyOnItsWay()
    {
        Play.Level();
        // Both witches stand at 812.5: the item at 815 is 2.5 away and the one at 800 is 12.5.
        Play.Player(1).transform.position = new Vector3(812.5f, 0, 0);
        Item far = Play.Drop(Item.IdType.Flan, 800);
        Item near = Play.Drop(Item.IdType.Seed, 815);
        Host.RunLine("p0interact");
        // Player 1 presses one frame later and takes the farther item, because the near one is
        // already being taken.
        Host.RunLine("p1interact");
        Host.RunLine("x10");

        Assert.Same(near, Play.Player(0).HeldItem);
        Assert.Same(far, Play.Player(1).HeldItem);
    }

    [Fact]
    public void OnTheLadderAWitchHangsWithoutInputAndClimbsBackDown()
    {
        Play.Level();
        Player player = Play.Player(0);
        player.transform.position = new Vector3(900, 0, 0);
        Host.RunLine("x10 p0y=-1");
        Host.RunLine("x30");
        // With no input the witch hangs on the ladder at y=50 instead of falling.
        Assert.Equal(50, player.transform.position.y, 2);

        Host.RunLine("x20 p0y=1");
        Assert.Equal(0, player.transform.position.y, 2);
    }
}
