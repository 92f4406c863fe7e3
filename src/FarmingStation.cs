/*
 * Planter with three states: empty, growing and ready to harvest. Planting consumes a held Seed,
 * shows the growing sprite and starts a progress-bar timer whose callback, FinishedGrowing, marks
 * the plant ready and shows a harvest bubble. An empty-handed player then receives a new
 * StarFlower item, which resets the planter to empty.
 */
using TorvaLix;
using UnityEngine;

public class FarmingStation : Station
{
    private const string kPrefabPath = "Items/StarFlower";
    private const string kHarvestIconName = "Icons/StarFlower";

    public Sprite EmptySprite = null;
    public Sprite GrowSprite = null;
    public Sprite FullSprite = null;

    [SerializeField] private ProgressBar _progressBar = null;
    [SerializeField] private NotificationBubble _notificationBubble = null;
    /// <summary>
    /// Public, so a value set in the inspector replaces the 10-second default.
    /// </summary>
    public float kGrowingTime = 10.0f;

    private int _stepsLeft = 0;

    private bool _canHarvest = false;
    private bool _isGrowing = false;

    /// <summary>
    /// Nothing is allowed while growing; a ready plant needs empty hands, and an empty planter
    /// needs a held Seed.
    /// </summary>
    public override bool CanInteract(Player player)
    {
        if (_isGrowing)
        {
            return false;
        }

        return (_canHarvest && player.HeldItem == null) || !_canHarvest && player.HeldItem != null && player.HeldItem.Id == Item.IdType.Seed;
    }

    public override void Interact(Player player)
    {
        if (_canHarvest && player.HeldItem == null)
        {
            HarvestItem(player);
        }
        else if (!_isGrowing && player.HeldItem != null && player.HeldItem.Id == Item.IdType.Seed)
        {
            print("Planting a seed!");
            GameObject.Destroy(player.HeldItem.gameObject);
            player.HeldItem = null;
            _renderer.sprite = GrowSprite;
            _isGrowing = true;
            // The progress bar calls FinishedGrowing after kGrowingTime seconds, which is the only
            // way out of the growing state.
            _progressBar.StartTimer(kGrowingTime, FinishedGrowing);
        }
    }

    private void FinishedGrowing()
    {
        print("Finished Growing!");
        _notificationBubble.Show(kHarvestIconName);
        _canHarvest = true;
        _isGrowing = false;
        _renderer.sprite = FullSprite;
    }

    private void HarvestItem(Player player)
    {
        print("Harvesting Item!");
        _canHarvest = false;
        _isGrowing = false;
        _notificationBubble.Hide();
        _renderer.sprite = EmptySprite;
        Item item = Utils.InstantiatePrefab<Item>(kPrefabPath);
        item.transform.position = this.transform.position;
        player.PickUp(item);
    }
}
