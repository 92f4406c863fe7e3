/*
 * Cauldron station that collects three ingredients, cooks them for a fixed time, and turns their
 * combination into one output item. Interact either hands out a finished item or drops the
 * player's held ingredient into the next icon slot, and filling the third slot starts the
 * countdown that Update advances each frame. When the countdown ends, FinishedCooking asks
 * MakeItem for the recipe result, clears the ingredients and icons, and keeps the result until an
 * empty-handed player collects it. While an output is waiting, no ingredient can be added.
 */
using System.Collections.Generic;
using TorvaLix;
using UnityEngine;
using UnityEngine.UI;

public class CauldronStation : Station
{
    /// <summary>
    /// Interact indexes _icons by the current ingredient count, so _icons needs at least this many
    /// entries.
    /// </summary>
    public const int kMaxItems = 3;
    private const string kPrefabPath = "Items/Spell";
    private const float kCookTime = 5.0f;

    [SerializeField] private Image[] _icons = null;
    [SerializeField] private ProgressBar _progressBar = null;
    [SerializeField] private NotificationBubble _notificationBubble = null;
    [SerializeField] private Animator _cauldronFinishAnimator;

    /// <summary>
    /// Ingredients in the order they were added; MakeItem reads indices 0 to 2, so it may only run
    /// when this holds exactly three.
    /// </summary>
    private List<Item.IdType> _containedItems = new List<Item.IdType>(kMaxItems);
    /// <summary>
    /// Reset to the full time whenever the third ingredient arrives, so every batch cooks for
    /// kCookTime seconds.
    /// </summary>
    private float _cookTimeRemaining = kCookTime;

    /// <summary>
    /// INVALID means nothing is waiting to be collected; any other id blocks new ingredients and
    /// lets an empty-handed player take it.
    /// </summary>
    private Item.IdType _outputItem = Item.IdType.INVALID;

    protected virtual void Start()
    {
        // Slots stay hidden until an ingredient fills them.
        foreach (Image icon in _icons)
        {
            icon.enabled = false;
        }
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||, so there are two separate cases: add an accepted
    /// ingredient when nothing is waiting, the player holds something and fewer than three are
    /// inside; or collect when the player's hands are empty and an output is waiting. A held Seed,
    /// for example, is refused because it is not in the ingredient list.
    /// </summary>
    public override bool CanInteract(Player player)
    {
        return _outputItem == Item.IdType.INVALID &&
            player.HeldItem != null && _containedItems.Count < kMaxItems &&
            (player.HeldItem.Id == Item.IdType.Mushroom || 
            player.HeldItem.Id == Item.IdType.BatWing || 
            player.HeldItem.Id == Item.IdType.BetterBatWing ||
            player.HeldItem.Id == Item.IdType.BetterMushroom ||
            player.HeldItem.Id == Item.IdType.StarFlower) ||
            (player.HeldItem == null && _outputItem != Item.IdType.INVALID);
    }

    public override void Interact(Player player)
    {
        if (_outputItem != Item.IdType.INVALID)
        {
            // Creates the waiting output's prefab at the cauldron, hands it to the player, then
            // clears the slot so ingredients can go in again.
            Item item = Utils.InstantiatePrefab<Item>(Item.kItemPrefabPaths[_outputItem]);
            item.transform.position = this.transform.position;

            player.PickUp(item);
            _outputItem = Item.IdType.INVALID;

            _notificationBubble.Hide();
        }
        else
        {
            // The icon slot is chosen before Add, so the first ingredient fills _icons[0], the
            // second _icons[1], and the third _icons[2].
            LoadIcon(_icons[_containedItems.Count], player.HeldItem.Id);
            _containedItems.Add(player.HeldItem.Id);

            // The ingredient is consumed: its object is destroyed and the player's hand emptied,
            // and only its id is kept.
            GameObject.Destroy(player.HeldItem.gameObject);
            player.HeldItem = null;
            // Integer Random.Range excludes its maximum, so this plays plop_01 or plop_02.
            AudioManager.PlaySound(string.Format("Sfx/plop_0{0}", Random.Range(1, 3)));

            // The third ingredient starts cooking; Update runs the countdown.
            if (_containedItems.Count >= kMaxItems)
            {
                AudioManager.PlaySound("Sfx/bubbling");
                _cookTimeRemaining = kCookTime;
                _progressBar.Show();
            }
        }
    }

    protected override void Update()
    {
        base.Update();

        // A player locked to the cauldron is released as soon as they press interact.
        if (_lockedPlayer != null && _lockedPlayer.InputPressInteract)
        {
            UnlockPlayer();
        }

        // Cooking runs while three ingredients are held, and FinishedCooking empties the list,
        // which stops it. Example: 2 seconds after the third ingredient, 3 seconds remain, so
        // progress is 1 - 3/5 = 0.4.
        if (_containedItems.Count >= kMaxItems)
        {
            _cookTimeRemaining -= Time.deltaTime;
            float progress = 1.0f - (_cookTimeRemaining / kCookTime);
            _progressBar.SetProgress(progress);
            if (_cookTimeRemaining <= 0.0f)
            {
                FinishedCooking();
            }
        }
    }

    private void LoadIcon(Image image, Item.IdType id)
    {
        image.sprite = Resources.Load<Sprite>(Item.kItemImagePaths[id]);
        image.enabled = true;
    }

    /// <summary>
    /// The result is taken before the ingredient list is cleared because MakeItem reads that list.
    /// An unmatched combination yields INVALID, so no bubble appears, nothing waits to be
    /// collected, and the three ingredients are gone.
    /// </summary>
    private void FinishedCooking()
    {
        AudioManager.PlaySound("Sfx/cauldrondone");
        _cauldronFinishAnimator.Play("cauldron_finish", 0, 0);
        _outputItem = MakeItem();

        if (_outputItem != Item.IdType.INVALID)
        {
            _notificationBubble.Show(_outputItem);
        }

        _containedItems.Clear();

        foreach (Image icon in _icons)
        {
            icon.enabled = false;
        }
        _progressBar.Hide();

        // UnlockPlayer dereferences the locked player, hence the check.
        if (_lockedPlayer != null)
        {
            UnlockPlayer();
        }
    }

    /// <summary>
    /// Matches the three ingredients against fixed recipes by position. The first two recipes need
    /// three identical ingredients; every other recipe is listed once for each slot its single odd
    /// ingredient can occupy, so ingredient order does not matter for them. The first match wins,
    /// and INVALID is returned when none matches. Example: BatWing, Mushroom, BatWing fails every
    /// earlier test, then matches the second Demon pattern and returns Demon.
    /// </summary>
    private Item.IdType MakeItem()
    {
        if (_containedItems[0] == Item.IdType.Mushroom && _containedItems[1] == Item.IdType.Mushroom && _containedItems[2] == Item.IdType.Mushroom)
        {
            return Item.IdType.MushroomPotion;
        }
        if (_containedItems[0] == Item.IdType.BatWing && _containedItems[1] == Item.IdType.BatWing && _containedItems[2] == Item.IdType.BatWing)
        {
            return Item.IdType.BatWingPotion;
        }
        // One Mushroom with two Spells, in any order, gives BetterMushroom; the BatWing block
        // below follows the same pattern.
        if (_containedItems[0] == Item.IdType.Mushroom && _containedItems[1] == Item.IdType.Spell && _containedItems[2] == Item.IdType.Spell)
        {
            return Item.IdType.BetterMushroom;
        }
        if (_containedItems[1] == Item.IdType.Mushroom && _containedItems[0] == Item.IdType.Spell && _containedItems[2] == Item.IdType.Spell)
        {
            return Item.IdType.BetterMushroom;
        }
        if (_containedItems[2] == Item.IdType.Mushroom && _containedItems[0] == Item.IdType.Spell && _containedItems[1] == Item.IdType.Spell)
        {
            return Item.IdType.BetterMushroom;
        }
        if (_containedItems[0] == Item.IdType.BatWing && _containedItems[1] == Item.IdType.Spell && _containedItems[2] == Item.IdType.Spell)
        {
            return Item.IdType.BetterBatWing;
        }
        if (_containedItems[1] == Item.IdType.BatWing && _containedItems[0] == Item.IdType.Spell && _containedItems[2] == Item.IdType.Spell)
        {
            return Item.IdType.BetterBatWing;
        }
        if (_containedItems[2] == Item.IdType.BatWing && _containedItems[0] == Item.IdType.Spell && _containedItems[1] == Item.IdType.Spell)
        {
            return Item.IdType.BetterBatWing;
        }
        //demon
        if (_containedItems[0] == Item.IdType.Mushroom && _containedItems[1] == Item.IdType.BatWing && _containedItems[2] == Item.IdType.BatWing)
        {
            return Item.IdType.Demon;
        }
        if (_containedItems[1] == Item.IdType.Mushroom && _containedItems[0] == Item.IdType.BatWing && _containedItems[2] == Item.IdType.BatWing)
        {
            return Item.IdType.Demon;
        }
        if (_containedItems[2] == Item.IdType.Mushroom && _containedItems[0] == Item.IdType.BatWing && _containedItems[1] == Item.IdType.BatWing)
        {
            return Item.IdType.Demon;
        }
        //Sparkly Mushroom
        if (_containedItems[0] == Item.IdType.BetterMushroom && _containedItems[1] == Item.IdType.Mushroom && _containedItems[2] == Item.IdType.Mushroom)
        {
            return Item.IdType.PotionSparklyMushroom;
        }
        if (_containedItems[1] == Item.IdType.BetterMushroom && _containedItems[0] == Item.IdType.Mushroom && _containedItems[2] == Item.IdType.Mushroom)
        {
            return Item.IdType.PotionSparklyMushroom;
        }
        if (_containedItems[2] == Item.IdType.BetterMushroom && _containedItems[0] == Item.IdType.Mushroom && _containedItems[1] == Item.IdType.Mushroom)
        {
            return Item.IdType.PotionSparklyMushroom;
        }
        //Sparkly BatWing
        if (_containedItems[0] == Item.IdType.BetterBatWing && _containedItems[1] == Item.IdType.BatWing && _containedItems[2] == Item.IdType.BatWing)
        {
            return Item.IdType.PotionSparklyBatwing;
        }
        if (_containedItems[1] == Item.IdType.BetterBatWing && _containedItems[0] == Item.IdType.BatWing && _containedItems[2] == Item.IdType.BatWing)
        {
            return Item.IdType.PotionSparklyBatwing;
        }
        if (_containedItems[2] == Item.IdType.BetterBatWing && _containedItems[0] == Item.IdType.BatWing && _containedItems[1] == Item.IdType.BatWing)
        {
            return Item.IdType.PotionSparklyBatwing;
        }
        //Mushroom Flower
        if (_containedItems[0] == Item.IdType.StarFlower && _containedItems[1] == Item.IdType.Mushroom && _containedItems[2] == Item.IdType.Mushroom)
        {
            return Item.IdType.MushroomFlower;
        }
        if (_containedItems[1] == Item.IdType.StarFlower && _containedItems[0] == Item.IdType.Mushroom && _containedItems[2] == Item.IdType.Mushroom)
        {
            return Item.IdType.MushroomFlower;
        }
        if (_containedItems[2] == Item.IdType.StarFlower && _containedItems[0] == Item.IdType.Mushroom && _containedItems[1] == Item.IdType.Mushroom)
        {
            return Item.IdType.MushroomFlower;
        }
        //Bat flower
        if (_containedItems[0] == Item.IdType.StarFlower && _containedItems[1] == Item.IdType.BatWing && _containedItems[2] == Item.IdType.BatWing)
        {
            return Item.IdType.BatFlower;
        }
        if (_containedItems[1] == Item.IdType.StarFlower && _containedItems[0] == Item.IdType.BatWing && _containedItems[2] == Item.IdType.BatWing)
        {
            return Item.IdType.BatFlower;
        }
        if (_containedItems[2] == Item.IdType.StarFlower && _containedItems[0] == Item.IdType.BatWing && _containedItems[1] == Item.IdType.BatWing)
        {
            return Item.IdType.BatFlower;
        }

        Debug.Log("INVALID RECIPE!  TODO: need to handle this");
        return Item.IdType.INVALID;
    }
}
