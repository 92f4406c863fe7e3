using TorvaLix;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefabs the scripts load, registered with Resources under their paths.
/// </summary>
public static class Prefabs
{
    /// <summary>
    /// Every item a station or the cauldron makes.
    /// </summary>
    public static readonly Item.IdType[] kItems =
    {
        Item.IdType.Flan, Item.IdType.BatWing, Item.IdType.Seed, Item.IdType.StarFlower, Item.IdType.Mushroom,
        Item.IdType.Crystal, Item.IdType.LizardTail, Item.IdType.BetterMushroom, Item.IdType.BetterBatWing,
        Item.IdType.MushroomPotion, Item.IdType.BatWingPotion, Item.IdType.Demon, Item.IdType.PotionSparklyMushroom,
        Item.IdType.PotionSparklyBatwing, Item.IdType.MushroomFlower, Item.IdType.BatFlower,
    };

    public static void Register()
    {
        // Each item is registered as "Items/" plus its enum name, e.g. Items/BatWing, which is the
        // path a station's kPrefabPath names.
        foreach (Item.IdType id in kItems)
            Resources.Register("Items/" + id, () => MakeItem(id));

        Resources.Register("Effects/Switch", () => Effect<DestroyAfterSeconds>("Effects/Switch"));
        Resources.Register("Effects/MissEffect", () => Effect<FadeSprite>("Effects/MissEffect"));
        Resources.Register("Effects/SmallParticles", () => Particles(0.3f, 0.4f));
        Resources.Register("Effects/BigPoof", () => Particles(0.5f, 1f));

        Resources.Register("Characters/Crow", () => Crow());
        Resources.Register("TorvaLix/SceneTransitioner", () => new GameObject("SceneTransitioner").AddComponent<SceneTransitioner>().gameObject);
        // The fader starts as fully transparent black.
        Resources.Register("TorvaLix/ScreenFader", () => Overlay<ScreenFader>(new Color(0, 0, 0, 0)));
        Resources.Register("TorvaLix/ScreenFlash", () => Overlay<ScreenFlash>(Color.white));
    }

    /// <summary>
    /// An item resting on its position, filling most of its 25-unit grid cell.
    /// </summary>
    public static GameObject MakeItem(Item.IdType id)
    {
        var go = new GameObject(id.ToString()) { layer = LayerMask.NameToLayer("Items") };
        Parts.AddSprite(go, Item.kItemImagePaths[id]);
        var box = Parts.AddBox(go, 20, 20);
        // Lifting the 20-unit box by 12.5 keeps it inside the 25-unit cell, 2.5 from each edge
        // when the box is centered on its offset.
        box.offset = new Vector2(0, 12.5f);
        go.AddComponent<Item>().Id = id;
        return go;
    }

    static GameObject Crow()
    {
        var go = new GameObject("Crow");
        Parts.AddSprite(go, "Characters/Crow");
        go.AddComponent<Animator>();
        return go;
    }

    static GameObject Effect<T>(string spritePath) where T : Component
    {
        var go = new GameObject(spritePath);
        Parts.AddSprite(go, spritePath);
        go.AddComponent<T>();
        return go;
    }

    static GameObject Particles(float duration, float lifetime)
    {
        var go = new GameObject("Particles");
        var system = go.AddComponent<ParticleSystem>();
        system.main.duration = duration;
        // Start lifetimes span half to all of the given value: BigPoof's 1 gives 0.5 to 1 second,
        // and SmallParticles' 0.4 gives 0.2 to 0.4.
        system.main.startLifetime.constant = lifetime / 2;
        system.main.startLifetime.constantMax = lifetime;
        go.AddComponent<ParticleCleanup>();
        return go;
    }

    static GameObject Overlay<T>(Color color) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        var image = go.AddComponent<Image>();
        image.color = color;
        // The overlay's _image field is named by string, so renaming it in ScreenFader or
        // ScreenFlash needs this string changed too.
        Parts.Set(go.AddComponent<T>(), "_image", image);
        return go;
    }
}
