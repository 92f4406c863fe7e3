using TorvaLix;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The game's scenes, built in code and registered with SceneManager under the names the scripts
/// load. Units are pixels; the floor's top is y = 0.
/// </summary>
public static class Scenes
{
    public const string kBootScene = "BootScene";
    /// <summary>
    /// Every level is built by the same BuildLevel, so all of them share one layout.
    /// </summary>
    public static readonly string[] kLevels = { "Level1-1", "Level1-3", "Level1-4", "Level1-5" };

    /// <summary>
    /// The crows' requests: the potions the cauldron makes.
    /// </summary>
    public static readonly Item.IdType[] kRequests =
    {
        Item.IdType.MushroomPotion, Item.IdType.BatWingPotion, Item.IdType.Demon, Item.IdType.PotionSparklyMushroom,
        Item.IdType.PotionSparklyBatwing, Item.IdType.MushroomFlower, Item.IdType.BatFlower,
    };

    public static void Register()
    {
        SceneManager.Register(kBootScene, () => new GameObject("StartController").AddComponent<StartController>());
        // An empty build, so loading this scene only clears the old objects instead of failing as
        // unregistered.
        SceneManager.Register("CopyProtectScene", () => { });
        SceneManager.Register("IntroScene", () => new GameObject("IntroController").AddComponent<IntroController>());
        SceneManager.Register("MenuScene", BuildMenu);
        foreach (string level in kLevels)
            SceneManager.Register(level, BuildLevel);
    }

    public static void BuildMenu()
    {
        Transform canvas = new GameObject("Canvas").transform;
        GameObject choices = Parts.Make("Choices", canvas, 0, 0);
        // Five choices stacked 30 apart, at y 0, -30, -60, -90 and -120.
        for (int i = 0; i < 5; i++)
            Parts.AddText(choices.transform, "Choice" + i, 0, -30 * i);

        // The fields below are set after AddComponent. They are in place for Awake because
        // SceneManager.Load builds scenes under Engine.Build, which holds Awake back. The strings
        // must match the controller's field names.
        var menu = new GameObject("MenuController").AddComponent<MenuController>();
        Parts.Set(menu, "_choiceParent", choices);
        Parts.Set(menu, "_leftBatWing", Parts.AddImage(canvas, "LeftBatWing", 0, 0, "UI/BatWingLeft"));
        Parts.Set(menu, "_rightBatWing", Parts.AddImage(canvas, "RightBatWing", 0, 0, "UI/BatWingRight"));
        Parts.Set(menu, "_controls", Parts.AddImage(canvas, "Controls", 0, 60, "UI/Controls").gameObject);
        Parts.Set(menu, "_controlsSingle", Parts.AddImage(canvas, "ControlsSingle", 0, 60, "UI/ControlsSingle").gameObject);
        Parts.Set(menu, "_controlsMulti", Parts.AddImage(canvas, "ControlsMulti", 0, 60, "UI/ControlsMulti").gameObject);
    }

    /// <summary>
    /// One level: a walled floor with the stations along it, and a ladder at x = 900 up to a
    /// one-way platform whose top is y = 100.
    /// </summary>
    public static void BuildLevel()
    {
        // x 500 is midway between the walls centered at -25 and 1025.
        var camera = Parts.Make("Main Camera", null, 500, 120).AddComponent<Camera>();
        var pixelPerfect = camera.gameObject.AddComponent<PixelPerfectCamera>();
        pixelPerfect.retroSnap = true;
        // One pixel per unit, since scene units are pixels.
        pixelPerfect.assetsPixelsPerUnit = 1;

        Solid("Floor", 500, -50, 1200, 50);
        Solid("WallLeft", -25, 0, 50, 300);
        Solid("WallRight", 1025, 0, 50, 300);
        // PortalRedUp stands on this platform at (975, 100), and the ladder at x 900 climbs to it.
        Solid("Platform", 925, 90, 150, 10).AddComponent<OneWayPlatformCollidable>();
        GameObject ladder = Parts.Make("Ladder", null, 900, 0);
        // The ladder is on its own layer, not Ground, so players, whose physics collide only with
        // Ground, pass through it.
        ladder.layer = LayerMask.NameToLayer("LadderSpines");
        Parts.AddBox(ladder, 20, 100);

        BuildController();
        BuildStations();
        // Both spawns are centers of 25-unit cells (32.5 and 34.5 cells), 50 apart, near the
        // ladder.
        BuildPlayer(0, 812.5f);
        BuildPlayer(1, 862.5f);

        var page = Parts.AddImage(null, "TutorialPage", 500, 120, "UI/TutorialPage");
        page.gameObject.AddComponent<TutorialPage>();
    }

    static GameObject Solid(string name, float x, float y, float width, float height)
    {
        GameObject go = Parts.Make(name, null, x, y);
        go.layer = LayerMask.NameToLayer("Ground");
        Parts.AddBox(go, width, height);
        return go;
    }

    static void BuildController()
    {
        Transform hud = new GameObject("HUD").transform;
        var controller = new GameObject("GameController").AddComponent<GameController>();
        // The spawner sits on the controller's object and asks only for kRequests, each of which
        // Prefabs also registers as an item.
        Parts.Set(controller.gameObject.AddComponent<BirdSpawner>(), "_requestTypes", kRequests);
        Parts.Set(controller, "_potionCounter", Parts.AddText(hud, "PotionCounter", 20, 220));
        Parts.Set(controller, "_timeRadial", Parts.AddImage(hud, "TimeRadial", 960, 220, "UI/TimeRadial"));
        Parts.Set(controller, "_timerText", Parts.AddText(hud, "TimerText", 500, 160));
        Parts.Set(controller, "_clockText", Parts.AddText(hud, "ClockText", 960, 200));
    }

    static void BuildPlayer(int number, float x)
    {
        GameObject go = Parts.Make("Player" + number, null, x, 0);
        Parts.AddSprite(go, "Characters/Witch" + number);
        Parts.AddBox(go, 20, 40);
        go.AddComponent<PlatformerPhysics>().CollisionMask = LayerMask.GetMask("Ground");
        go.AddComponent<Animator>();
        go.AddComponent<AnimatorManager>();
        go.AddComponent<PixelSnap>();
        var player = go.AddComponent<Player>();
        player.PlayerNumber = number;
        Parts.Set(player, "_heldItemTransform", Parts.Make("HeldItem", go.transform, -5, 40).transform);
    }

    static void BuildStations()
    {
        // Stations stand every 60 units from x 40 to 740; with 40-unit boxes this leaves 20-unit
        // gaps.
        Station<FlanStation>("FlanStation", 40);
        // A FlanStation reused with another prefab; the path must be one Prefabs registers,
        // "Items/" plus an item name.
        Station<FlanStation>("BatWingStation", 100).kPrefabPath = "Items/BatWing";
        Station<SeedStation>("SeedStation", 160);

        var farm = Station<FarmingStation>("FarmingStation", 220);
        farm.EmptySprite = Resources.Load<Sprite>("Stations/FarmEmpty");
        farm.GrowSprite = Resources.Load<Sprite>("Stations/FarmGrowing");
        farm.FullSprite = Resources.Load<Sprite>("Stations/FarmFull");
        Parts.Set(farm, "_progressBar", Bar(farm));
        Parts.Set(farm, "_notificationBubble", Bubble<NotificationBubble>(farm));

        var mushrooms = Station<MushroomStation>("MushroomStation", 280);
        Parts.Set(mushrooms, "_progressBar", Bar(mushrooms));
        Parts.Set(mushrooms, "_notificationBubble", Bubble<NotificationBubble>(mushrooms));

        var mine = Station<MiningStation>("MiningStation", 340);
        Parts.Set(mine, "_progressBar", Bar(mine));
        Parts.Set(mine, "_notificationBubble", Bubble<NotificationBubble>(mine));

        var lizards = Station<LizardStation>("LizardStation", 400);
        var captureBar = Parts.Make("CaptureBar", lizards.transform, 0, 50).AddComponent<CaptureBar>();
        Parts.Set(captureBar, "_backgroundImage", Rect(captureBar.transform, "Background", "UI/CaptureBackground", 100));
        Parts.Set(captureBar, "_sliderImage", Rect(captureBar.transform, "Slider", "UI/CaptureSlider", 0));
        Parts.Set(captureBar, "_captureArea", Rect(captureBar.transform, "CaptureArea", "UI/CaptureArea", 25));
        Parts.Set(captureBar, "_station", lizards);
        // The bar and the station reference each other, so both fields are set here.
        Parts.Set(lizards, "_captureBar", captureBar);
        Parts.Set(lizards, "_notificationBubble", Bubble<NotificationBubble>(lizards));

        var book = Station<BottleStation>("BottleStation", 460);
        var minigame = Parts.Make("DirectionsMinigame", book.transform, 0, 70).AddComponent<DirectionsMinigame>();
        var arrows = new Image[5];
        for (int i = 0; i < arrows.Length; i++)
            arrows[i] = Parts.AddImage(minigame.transform, "Arrow" + i, 20 * i - 40, 0, null, false);
        Parts.Set(minigame, "_icons", arrows);
        Parts.Set(book, "_minigame", minigame);
        Parts.Set(book, "_progressBar", Bar(book));

        var cauldron = Station<CauldronStation>("CauldronStation", 540);
        var icons = new Image[CauldronStation.kMaxItems];
        for (int i = 0; i < icons.Length; i++)
            icons[i] = Parts.AddImage(cauldron.transform, "Icon" + i, 20 * i - 20, 90, null);
        Parts.Set(cauldron, "_icons", icons);
        Parts.Set(cauldron, "_progressBar", Bar(cauldron));
        Parts.Set(cauldron, "_notificationBubble", Bubble<NotificationBubble>(cauldron));
        Parts.Set(cauldron, "_cauldronFinishAnimator", Parts.Make("Finish", cauldron.transform, 0, 0).AddComponent<Animator>());

        var delivery = Station<DeliveryStation>("DeliveryStation", 620);
        Parts.Set(delivery, "_requestUi", Bubble<RequestUi>(delivery));

        Station<ShelveStation>("ShelveStation", 680);
        Station<PortalRed>("PortalRed", 740);
        // The same portal class, placed on the platform top at y 100 above the ladder's end.
        Station<PortalRed>("PortalRedUp", 975, 100);
    }

    /// <summary>
    /// A 40-unit station standing at (x, y).
    /// </summary>
    static T Station<T>(string name, float x, float y = 0) where T : Station
    {
        GameObject go = Parts.Make(name, null, x, y);
        Parts.AddSprite(go, "Stations/" + name);
        Parts.AddBox(go, 40, 40);
        go.AddComponent<Animator>();
        return go.AddComponent<T>();
    }

    static ProgressBar Bar(Station station)
    {
        var bar = Parts.Make("ProgressBar", station.transform, 0, 50).AddComponent<ProgressBar>();
        // The empty bar is 40 wide, the station's width; the full one starts at 0.
        Parts.Set(bar, "_emptyImage", Rect(bar.transform, "Empty", "UI/BarEmpty", 40));
        Parts.Set(bar, "_fullImage", Rect(bar.transform, "Full", "UI/BarFull", 0));
        return bar;
    }

    static Image Rect(Transform parent, string name, string spritePath, float width)
    {
        Image image = Parts.AddImage(parent, name, 0, 0, spritePath);
        // Every bar is 6 units tall; only the width varies.
        image.rectTransform.sizeDelta = new Vector2(width, 6);
        return image;
    }

    /// <summary>
    /// A bubble over the station, hidden until shown.
    /// </summary>
    static T Bubble<T>(Station station) where T : NotificationBubble
    {
        GameObject go = Parts.Make("Bubble", station.transform, 0, 70);
        var bubble = go.AddComponent<T>();
        Parts.Set(bubble, "_icon", Parts.AddImage(go.transform, "Icon", 0, 0, null));
        // Deactivated after its fields are set, so the bubble starts hidden.
        go.SetActive(false);
        return bubble;
    }
}
