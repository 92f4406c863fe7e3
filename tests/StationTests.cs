/*
 * Covers each station: farm growth, the arrow and mining minigames, the single-player timer that
 * stands in for them, the lizard capture bar, the spell book and cauldron recipes. Each test puts
 * a witch at a station through Play, interacts, then reads prompts from the station's UI and sends
 * them back as input. Bubble reads the icon of a station's notification bubble, and Arrow and
 * WrongArrow turn a highlighted arrow icon into the right or wrong input line. CauldronIcons lists
 * the ingredients shown on the cauldron.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class StationTests
{
    /// <summary>
    /// The icon of the station's own bubble, or null while the bubble is hidden.
    /// </summary>
    static string Bubble(Station station)
    {
        // Passing true includes inactive children, so the bubble is found even while hidden;
        // Single means each station must have exactly one.
        var bubble = station.GetComponentsInChildren<NotificationBubble>(true).Single();
        return bubble.gameObject.activeSelf ? bubble.GetComponentsInChildren<Image>().Single().sprite.name : null;
    }

    static Station Named(string name)
    {
        return Object.FindObjectsOfType<Station>().Single(s => s.name == name);
    }

    /// <summary>
    /// The input line that presses the direction a highlighted arrow icon asks for.
    /// </summary>
    static string Arrow(string icon)
    {
        switch (icon)
        {
            // The y axis is inverted for input, so Up maps to y=-1 and Down to y=1.
            case "Icons/LeftHighlighted": return "p0x=-1";
            case "Icons/RightHighlighted": return "p0x=1";
            case "Icons/UpHighlighted": return "p0y=-1";
            case "Icons/DownHighlighted": return "p0y=1";
        }
        // Any other icon throws, and so does a null from a hidden bubble, so reading a prompt when
        // none shows fails the test here.
        throw new ArgumentException(icon);
    }

    static string WrongArrow(string icon)
    {
        // Returns the right arrow when the prompt is left and the left arrow otherwise, so it
        // never matches the prompt; an up prompt gets a left press.
        return Arrow(icon == "Icons/LeftHighlighted" ? "Icons/RightHighlighted" : "Icons/LeftHighlighted");
    }

    static string[] CauldronIcons(CauldronStation cauldron)
    {
        // Only enabled Images directly under the cauldron count, which leaves out the bubble's
        // nested image.
        return cauldron.GetComponentsInChildren<Image>().Where(i => i.transform.parent == cauldron.transform && i.enabled)
            .Select(i => i.sprite.name).ToArray();
    }

    [Fact]
    public void APlantedSeedGrowsForTenSecondsIntoAStarFlowerToHarvest()
    {
        Play.Level();
        var farm = Play.Find<FarmingStation>();
        Item seed = Play.Take(Play.Find<SeedStation>());
        Assert.Equal(Item.IdType.Seed, seed.Id);
        Player player = Play.At(0, farm);
        Play.Interact();
        Assert.Null(player.HeldItem);

        Image full = farm.GetComponentsInChildren<Image>().Single(i => i.name == "Full");
        // About halfway through the ten-second growth, the Full bar is about 20 wide and the
        // bubble is still hidden.
        Host.RunLine("x290");
        Assert.True(full.enabled);
        Assert.InRange(full.rectTransform.sizeDelta.x, 19f, 21f);
        Assert.Null(Bubble(farm));

        // Past 600 frames in all, the bubble offers a StarFlower and the bar hides.
        Host.RunLine("x310");
        Assert.Equal("Icons/StarFlower", Bubble(farm));
        Assert.False(full.enabled);
        Play.Interact();
        Assert.Equal(Item.IdType.StarFlower, player.HeldItem.Id);
        Assert.Null(Bubble(farm));
    }

    [Fact]
    public void ThreeArrowPromptsGiveAMushroomAndAWrongArrowIsAMissWithANewPrompt()
    {
        Play.Level(true);
        var station = Play.Find<MushroomStation>();
        Player player = Play.At(0, station);
        Play.Interact();

        string log = Play.Capture(() => Host.RunLine(WrongArrow(Bubble(station))));
        Assert.Contains("[audio] Sfx/mistake", log);
        // Miss effects are matched by name prefix.
        Assert.Contains(Object.FindObjectsOfType<SpriteRenderer>(), r => r.name.StartsWith("Effects/MissEffect"));
        Assert.Null(Bubble(station));
        // Forty frames later a new prompt shows, which the loop reads.
        Host.RunLine("x40");

        for (int i = 0; i < 3; i++)
        {
            Assert.Null(player.HeldItem);
            Host.RunLine(Arrow(Bubble(station)));
            Host.RunLine("x40");
        }
        Assert.Equal(Item.IdType.Mushroom, player.HeldItem.Id);
        Assert.Null(Bubble(station));
    }

    [Fact]
    public void TwentyInteractPressesMineACrystal()
    {
        Play.Level(true);
        var mine = Play.Find<MiningStation>();
        Player player = Play.At(0, mine);
        Play.Interact();
        // The starting interact plus 19 presses still leave the pickaxe prompt and an empty hand.
        for (int i = 0; i < 19; i++)
        {
            Host.RunLine("p0interact");
            Host.RunLine("");
        }
        Assert.Equal("Icons/PickAxe", Bubble(mine));
        Assert.Null(player.HeldItem);

        Host.RunLine("p0interact");
        Host.RunLine("x40");
        Assert.Equal(Item.IdType.Crystal, player.HeldItem.Id);
        Assert.Null(Bubble(mine));
    }

    [Theory]
    [InlineData("MushroomStation", null, Item.IdType.Mushroom)]
    [InlineData("MiningStation", null, Item.IdType.Crystal)]
    [InlineData("BottleStation", Item.IdType.Mushroom, Item.IdType.BetterMushroom)]
    public void InSinglePlayerATwoSecondTimerReplacesTheMinigame(string name, Item.IdType? held, Item.IdType expected)
    {
        Play.Level(false);
        Station station = Named(name);
        // Only BottleStation needs an item in hand, so a Mushroom is given for it; the others
        // start with an empty hand.
        Player player = held == null ? Play.At(0, station) : Play.Hold(held.Value, station);
        Play.Interact();
        // Interact's 11 frames plus 90 make 101, under 120, so nothing has changed yet; 40 more
        // make 141, past two seconds.
        Host.RunLine("x90");
        Assert.Equal(held, player.HeldItem?.Id);

        Host.RunLine("x40");
        Assert.Equal(expected, player.HeldItem.Id);
    }

    [Theory]
    [InlineData(72, true)]
    [InlineData(18, false)]
    public void ALizardIsCaughtOnlyByAPressInsideTheCaptureArea(int frames, bool caught)
    {
        Play.Level();
        Player player = Play.At(0, Play.Find<LizardStation>());
        Host.RunLine("p0interact");
        // After 72 idle frames the closing press lands inside the capture area; after 18 it comes
        // too early, and the hand stays empty.
        Host.RunLine("x" + frames);
        Play.Interact();
        Assert.Equal(caught ? Item.IdType.LizardTail : (Item.IdType?)null, player.HeldItem?.Id);
    }

    // The drawn area spans the capture range, 0.5 to 0.75 of the bar, each time the bar starts.
    [Fact]
    public void TheCaptureAreaMarksTheCaptureRangeOfTheBarOnEachStart()
    {
        Play.Level();
        CaptureBar bar = Object.Instantiate(Play.Find<CaptureBar>());
        Image[] images = bar.GetComponentsInChildren<Image>();
        // With the Background at 200 wide, the range 0.5 to 0.75 comes out 50 wide, starting at
        // 100.
        images.Single(i => i.name == "Background").rectTransform.sizeDelta = new Vector2(200, 6);
        // One frame passes before the first start.
        Host.RunLine("");
        RectTransform area = images.Single(i => i.name == "CaptureArea").rectTransform;
        // Starting twice shows that a restart neither moves nor resizes the area.
        for (int i = 0; i < 2; i++)
        {
            bar.StartTimer(2, null);
            Assert.Equal(50, area.sizeDelta.x);
            Assert.Equal(100, area.localPosition.x);
        }
    }

    [Fact]
    public void TheSpellBookImprovesABatWingThroughFiveArrowsRestartingOnAMistake()
    {
        Play.Level(true);
        var book = Play.Find<BottleStation>();
        Player player = Play.At(0, Named("BatWingStation"));
        Play.Interact();
        Play.At(0, book);
        Play.Interact();

        Image[] arrows = book.GetComponentsInChildren<DirectionsMinigame>().Single().GetComponentsInChildren<Image>();
        // Exactly one enabled arrow may carry a Highlighted sprite, or Single throws.
        string Highlighted() => arrows.Single(a => a.enabled && a.sprite.name.EndsWith("Highlighted")).sprite.name;
        Assert.Equal(5, arrows.Count(a => a.enabled));
        Host.RunLine(Arrow(Highlighted()));
        Host.RunLine("");
        Assert.Equal(4, arrows.Count(a => a.enabled));

        Host.RunLine(WrongArrow(Highlighted()));
        Host.RunLine("");
        // A wrong press brings all five arrows back and highlights the first again.
        Assert.Equal(5, arrows.Count(a => a.enabled));
        Assert.EndsWith("Highlighted", arrows[0].sprite.name);

        for (int i = 0; i < 5; i++)
        {
            Assert.Equal(Item.IdType.BatWing, player.HeldItem.Id);
            Host.RunLine(Arrow(Highlighted()));
            Host.RunLine("");
        }
        // After the fifth correct press, ten frames turn the BatWing into a BetterBatWing and hide
        // every arrow.
        Host.RunLine("x10");
        Assert.Equal(Item.IdType.BetterBatWing, player.HeldItem.Id);
        Assert.DoesNotContain(arrows, a => a.enabled);
    }

    [Fact]
    public void ThreeMushroomsCookForFiveSecondsIntoAMushroomPotionToCollect()
    {
        Play.Level();
        var cauldron = Play.Find<CauldronStation>();
        for (int i = 0; i < 3; i++)
        {
            Play.Hold(Item.IdType.Mushroom, cauldron);
            Play.Interact();
        }
        Player player = Play.Player(0);
        Assert.Null(player.HeldItem);
        Assert.Equal(new[] { "Icons/Mushroom", "Icons/Mushroom", "Icons/Mushroom" }, CauldronIcons(cauldron));

        // Cooking takes five seconds from the third ingredient: at 280 frames nothing is ready,
        // and by 300 the potion is.
        Host.RunLine("x280");
        Assert.Null(Bubble(cauldron));
        Host.RunLine("x20");
        Assert.Equal("Icons/MushroomPotion", Bubble(cauldron));
        Assert.Empty(CauldronIcons(cauldron));

        Play.Interact();
        Assert.Equal(Item.IdType.MushroomPotion, player.HeldItem.Id);
        Assert.Null(Bubble(cauldron));
    }

    [Fact]
    public void AnUnmatchedMixIsLostAndTheCauldronAcceptsAgain()
    {
        Play.Level();
        var cauldron = Play.Find<CauldronStation>();
        foreach (var id in new[] { Item.IdType.Mushroom, Item.IdType.BatWing, Item.IdType.StarFlower })
        {
            Play.Hold(id, cauldron);
            Play.Interact();
        }
        // A mix that matches no recipe gives no potion after 300 frames, and the ingredient icons
        // clear.
        Host.RunLine("x300");
        Assert.Null(Bubble(cauldron));
        Assert.Empty(CauldronIcons(cauldron));

        Player player = Play.Hold(Item.IdType.Mushroom, cauldron);
        Play.Interact();
        Assert.Null(player.HeldItem);
        Assert.Equal(new[] { "Icons/Mushroom" }, CauldronIcons(cauldron));
    }

    /// <summary>
    /// Each recipe once, its odd ingredient in a different slot, so each case runs its own branch.
    /// </summary>
    [Theory]
    [InlineData("BatWing BatWing BatWing", Item.IdType.BatWingPotion)]
    [InlineData("BatWing Mushroom BatWing", Item.IdType.Demon)]
    [InlineData("Mushroom Mushroom BetterMushroom", Item.IdType.PotionSparklyMushroom)]
    [InlineData("BetterBatWing BatWing BatWing", Item.IdType.PotionSparklyBatwing)]
    [InlineData("Mushroom StarFlower Mushroom", Item.IdType.MushroomFlower)]
    [InlineData("BatWing BatWing StarFlower", Item.IdType.BatFlower)]
    public void EachRecipeTakesItsOddIngredientInAnySlot(string mix, Item.IdType potion)
    {
        Play.Level();
        var cauldron = Play.Find<CauldronStation>();
        // Enum.Parse throws on a name that is not an IdType, which fails the case.
        foreach (string id in mix.Split(' '))
        {
            Play.Hold(Enum.Parse<Item.IdType>(id), cauldron);
            Play.Interact();
        }
        Host.RunLine("x300");
        // kItemImagePaths maps the expected potion to the icon path the bubble should show.
        Assert.Equal(Item.kItemImagePaths[potion], Bubble(cauldron));
    }
}
