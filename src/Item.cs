/*
 * Describes a pickable item: its type id, its owner and shelf state, and tables that map ids to
 * icon and prefab resource paths. The pickup and use checks return false for crow items. Otherwise
 * pickup needs no owner and no shelf, and using an item asks the player to drop it. Highlighting
 * lasts one frame: MarkHighlighted must be called every frame before Update to keep the shader's
 * highlight on.
 */
using System.Collections.Generic;
using UnityEngine;

public class Item : MonoBehaviour
{
    /// <summary>
    /// INVALID is 0, the default value of an unassigned Id.
    /// </summary>
    public enum IdType
    {
        INVALID = 0,
        Flan = 1,
        Mushroom = 2,
        BatWing = 3,
        LizardTail = 4,
        StarFlower = 5,
        Ginger = 6,
        Honey = 7,
        Mandrake = 8,
        Water = 9,
        Sulfer = 10,
        Salt = 11,
        Iron = 12,
        ColdRemedy = 13,
        FluRemedy = 14,
        PainRemedy = 15,
        Fertilizer = 16,
        Pesticide = 17,
        Curse = 18,
        Crystal = 19,
        Seed = 20,
        PickAxe = 21,
        MushroomPotion = 22,
        BatWingPotion = 23,
        Spell = 24,
        BetterBatWing = 25,
        BetterMushroom = 26,
        Demon = 27,
        PotionSparklyMushroom = 28,
        PotionSparklyBatwing = 29,
        BatFlower = 30,
        MushroomFlower = 31,
    }

    /// <summary>
    /// INVALID, Ginger, Honey, Mandrake, Water, Sulfer, Salt and Iron have no entry, so indexing
    /// with them throws KeyNotFoundException. Several ids share the flan icon.
    /// </summary>
    public static readonly Dictionary<IdType, string> kItemImagePaths =
        new Dictionary<IdType, string>()
    {
        { IdType.Mushroom   , "Icons/Mushroom" },
        { IdType.Flan       , "Icons/flan" },
        { IdType.BatWing    , "Icons/BatWing" },
        { IdType.LizardTail , "Icons/LizardTail" },
        { IdType.ColdRemedy , "Icons/flan" },
        { IdType.FluRemedy  , "Icons/flan" },
        { IdType.PainRemedy , "Icons/flan" },
        { IdType.Fertilizer , "Icons/flan" },
        { IdType.Pesticide  , "Icons/flan" },
        { IdType.Curse      , "Icons/flan" },
        { IdType.Crystal    , "Icons/Crystal" },
        { IdType.StarFlower , "Icons/StarFlower" },
        { IdType.Seed       , "Icons/flan" },
        { IdType.PickAxe    , "Icons/PickAxe" },
        { IdType.MushroomPotion   , "Icons/MushroomPotion" },
        { IdType.BatWingPotion    , "Icons/BatWingPotion" },
        { IdType.Spell      , "Icons/Spell" },
        { IdType.BetterBatWing      , "Icons/BetterBatWing" },
        { IdType.BetterMushroom     , "Icons/BetterMushroom" },
        { IdType.Demon      , "Icons/Demon" },
        { IdType.PotionSparklyMushroom   , "Icons/PotionSparklyMushroom" },
        { IdType.PotionSparklyBatwing    , "Icons/PotionSparklyBatwing" },
        { IdType.BatFlower    , "Icons/BatFlower" },
        { IdType.MushroomFlower , "Icons/MushroomFlower" },
    };

    /// <summary>
    /// Covers the same ids as the icon table, with the same missing ids, and several ids share the
    /// Flan prefab.
    /// </summary>
    public static readonly Dictionary<IdType, string> kItemPrefabPaths =
        new Dictionary<IdType, string>()
    {
        { IdType.Mushroom       , "Items/Mushroom" },
        { IdType.Flan           , "Items/Flan" },
        { IdType.BatWing        , "Items/BatWing" },
        { IdType.LizardTail     , "Items/LizardTail" },
        { IdType.ColdRemedy     , "Items/Flan" },
        { IdType.FluRemedy      , "Items/Flan" },
        { IdType.PainRemedy     , "Items/Flan" },
        { IdType.Fertilizer     , "Items/Flan" },
        { IdType.Pesticide      , "Items/Flan" },
        { IdType.Curse          , "Items/Flan" },
        { IdType.Crystal        , "Items/Crystal" },
        { IdType.StarFlower     , "Items/StarFlower" },
        { IdType.Seed           , "Items/Flan" },
        { IdType.PickAxe        , "Items/PickAxe" },

        { IdType.MushroomPotion    , "Items/MushroomPotion" },
        { IdType.BatWingPotion   , "Items/BatWingPotion" },
        { IdType.Spell           , "Items/Spell" },
        { IdType.BetterBatWing   , "Items/BetterBatWing" },
        { IdType.BetterMushroom  , "Items/BetterMushroom" },
        { IdType.Demon           , "Items/Demon" },

        { IdType.PotionSparklyMushroom   , "Items/PotionSparklyMushroom" },
        { IdType.PotionSparklyBatwing    , "Items/PotionSparklyBatwing" },
        { IdType.BatFlower       , "Items/BatFlower" },
        { IdType.MushroomFlower  , "Items/MushroomFlower" },
    };

    public IdType Id;
    SpriteRenderer _renderer;

    [System.NonSerialized]
    public bool CrowItem = false;
    [System.NonSerialized]
    public Player Owner = null;
    [System.NonSerialized]
    public bool Shelved = false;

    bool _highlight;

    protected virtual void Awake()
    {
        _renderer = GetComponent<SpriteRenderer>();
    }

    public bool CanBePickedUp()
    {
        if (CrowItem)
            return false;
        // An item can be picked up only while unowned and off the shelf.
        return Owner == null && !Shelved;
    }

    public bool CanUse(Player player)
    {
        if (CrowItem)
            return false;

        // The player argument plays no part in the result.
        return true;
    }

    public bool TryUse(Player player)
    {
        if (CrowItem)
            return false;

        // Success depends only on whether the player manages to drop.
        return player.TryDrop();
    }

    public void MarkHighlighted() {
        _highlight = true;
    }

    protected virtual void Update()
    {
        if (_highlight) {
            // Accessing material gives this renderer its own material instance, so only this item
            // is highlighted.
            _renderer.material.SetFloat("_Highlight", 1);
            // Cleared so the highlight turns off next frame unless the item is marked again.
            _highlight = false;
        }
        else
            _renderer.material.SetFloat("_Highlight", 0);
    }
}
