/*
 * Controls one platformer character. Each frame it refreshes its inputs, then applies gravity
 * unless it is climbing. Unless an item pickup is still tweening, it then walks, climbs ladders,
 * highlights and uses the nearest station or item, and places the held-item anchor. A station
 * calls LockToStation and UnlockFromStation to suspend everything but gravity, while
 * PressedPromptKey and PressedWrongKey expose the same edge-triggered arrow inputs for prompt
 * checks. Pickup is asynchronous: PickUp starts a tween, and only FinishPickupItem sets HeldItem
 * and clears _pickingUpItem. In single-player mode only GameController.Instance.SelectedPlayer
 * gets input.
 */
using System;
using UnityEngine;
using TorvaLix;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Speeds are world units per second, gravity is units per second squared, and kItemPickupTime
    /// is the pickup tween length in seconds.
    /// </summary>
    const float kMoveSpeed = 250.0f;
    const float kClimbSpeed = 300.0f;
    const float kGravity = -3000.0f;
    const float kJumpVelocity = 600.0f;
    const float kItemPickupTime = 0.1f;

    /// <summary>
    /// Slot index in GameController.Instance.players, and in co-op it picks the p0 or p1 input
    /// axes.
    /// </summary>
    public int PlayerNumber;

    [SerializeField] Transform _heldItemTransform;

    float _yVelocity = 0;
    PlatformerPhysics _physics;
    AnimatorManager _animator;
    SpriteRenderer _renderer;
    BoxCollider2D _collider;
    /// <summary>
    /// Frames for which gravity acceleration is skipped; walking on the ground sets it to 1.
    /// </summary>
    int _gravityBuffer = 0;

    [NonSerialized] public Item HeldItem;
    bool _pickingUpItem = false;
    bool _climbing = false;

    [NonSerialized] public bool InputUp, InputDown, InputLeft, InputRight;
    [NonSerialized] public bool InputPressInteract, InputPressJump, InputPressLeft, InputPressUp, InputPressDown, InputPressRight;

    Station _interactingStation;

    void ConstructPlayer()
	{
        _physics = GetComponent<PlatformerPhysics>();
        _animator = GetComponent<AnimatorManager>();
        _renderer = GetComponent<SpriteRenderer>();
        _collider = GetComponent<BoxCollider2D>();
    }

    void Awake()
    {
		ConstructPlayer();
    }

    void Start()
    {
        // Another player with the same PlayerNumber would overwrite this slot.
        GameController.Instance.players[PlayerNumber] = this;
    }

	/// <summary>
	/// Locks the player against input
	/// </summary>
	public void LockToStation(Station station)
	{
        _interactingStation = station;
		// Switches the visible animation to idle, or idle_hold when carrying, while the station
		// runs.
		PlayAnimation("player_idle");
	}

	/// <summary>
	/// Unlocks the player from input
	/// </summary>
	public void UnlockFromStation()
	{
		_interactingStation = null;
	}

	/// <summary>
	/// Only the four arrow keys are mapped; any other key reports false.
	/// </summary>
	public bool PressedPromptKey(KeyCode promptKey)
	{
		switch (promptKey)
		{
			case KeyCode.LeftArrow:
				return InputPressLeft;
			case KeyCode.RightArrow:
				return InputPressRight;
			case KeyCode.UpArrow:
				return InputPressUp;
			case KeyCode.DownArrow:
				return InputPressDown;
		}
		return false;
	}

	/// <summary>
	/// True when any of the other three arrows was first pressed this frame. Unmapped keys report
	/// false.
	/// </summary>
	public bool PressedWrongKey(KeyCode promptKey)
    {
        switch (promptKey)
        {
            case KeyCode.LeftArrow:
                return (InputPressDown || InputPressUp || InputPressRight);
            case KeyCode.RightArrow:
                return (InputPressLeft || InputPressDown || InputPressUp);
            case KeyCode.UpArrow:
                return (InputPressLeft || InputPressDown || InputPressRight);
            case KeyCode.DownArrow:
                return (InputPressLeft || InputPressUp || InputPressRight);
        }
        return false;
    }

    void Update()
	{
        if (!Settings.CoopEnabled)
        {
            // Renderer.material gives this renderer its own material instance, so changing the z
            // component of _HSVAAdjust affects only this player: 0 when selected, -0.5 otherwise.
            var hsv = _renderer.material.GetVector("_HSVAAdjust");
            if (GameController.Instance.SelectedPlayer == PlayerNumber)
			{
                hsv.z = 0;
			}
			else
			{
                hsv.z = -0.5f;
			}
            _renderer.material.SetVector("_HSVAAdjust", hsv);
        }

		UpdateInputs();

		// While locked, inputs are still refreshed for the station to read, and gravity still lets
		// the player settle, but movement, climbing and interactions are skipped.
		if (_interactingStation != null)
		{
			UpdateGravity();
            return;
		}

		if (!_climbing)
		{
			UpdateJump();
			UpdateGravity();
        }
        // Gravity above still runs during a pickup; only walking, ladders and interactions wait
        // for the tween to finish.
        if (_pickingUpItem)
        {
            return;
        }
		UpdateMovement();
		UpdateLadder();
		UpdateInteractions();
		UpdateHeld();
	}

	/// <summary>
	/// Velocity builds by kGravity * deltaTime per frame; at 60 fps that is about -50 per frame. If
	/// TryMoveY moves less than asked, the player hit something, so velocity resets and doesn't
	/// keep building against a floor or ceiling.
	/// </summary>
	void UpdateGravity()
	{
        if (_gravityBuffer == 0)
        {
            _yVelocity += kGravity * Time.deltaTime;
        }
        else
        {
            _gravityBuffer--;
        }
        var finalMove = _yVelocity * Time.deltaTime;
        var move = _physics.TryMoveY(finalMove);
        if (Mathf.Abs(move) < Mathf.Abs(finalMove))
        {
            _yVelocity = 0;
        }
    }

	void UpdateMovement()
	{
		// Holding left and right together cancels out, and move stays 0.
		float move = 0;
		if (InputLeft && !InputRight)
        {
            move = _physics.TryMove(Direction4.Left, kMoveSpeed * Time.deltaTime);
            _renderer.flipX = false;


        }
		else if (InputRight && !InputLeft)
		{
            move = _physics.TryMove(Direction4.Right, kMoveSpeed * Time.deltaTime);
            _renderer.flipX = true;
        }

        if (Mathf.Abs(move) > 0)
        {
			if (_physics.IsGrounded())
            {
                // A grounded walking step skips the next frame's gravity acceleration.
                _gravityBuffer = 1;
            }
            GetComponent<Animator>().speed = 1;
            // A walk or idle animation never interrupts a pickup or drop animation until it has
            // finished.
            if (_animator.IsDone() || (_animator.State != "player_pickup" && _animator.State != "player_drop"))
            {
                PlayAnimation("player_walk");
            }
            // Walking sideways ends climbing.
            _climbing = false;
		}
        else
        {
            if (!_climbing && (_animator.IsDone() || (_animator.State != "player_pickup" && _animator.State != "player_drop")))
            {
                PlayAnimation("player_idle");
            }
        }
    }

	void UpdateHeld()
	{
        if (_animator.State == "player_climb")
        {
            _heldItemTransform.SetLocalPositionX(0);
        }
        else
        {
            // The anchor shifts 5 units toward the facing side, and centres while climbing.
            _heldItemTransform.SetLocalPositionX(_renderer.flipX ? 5 : -5);
        }
	}

	void UpdateJump()
	{

	}

    /// <summary>
    /// Up at a ladder always starts a climb. Down does so only if the player is airborne: when
    /// grounded the x snap is undone. While climbing, moving up past the ladder's top or down onto
    /// the ground ends the climb, and no vertical input freezes the climb animation by setting the
    /// Animator speed to 0.
    /// </summary>
    void UpdateLadder()
    {
        var originalPos = transform.position;
        if (!_climbing)
		{
            var ladder = TouchingLadder();
            if (ladder != null)
			{
                if (InputUp && !InputDown)
				{
                    _climbing = true;
                    transform.SetPositionX(ladder.bounds.center.x);
                    _yVelocity = 0;
                    PlayAnimation("player_climb");
                    GetComponent<Animator>().speed = 0;
                }
				else if (!InputUp && InputDown)
                {
                    transform.SetPositionX(ladder.bounds.center.x);
                    if (!_physics.IsGrounded())
                    {
                        _climbing = true;
                        _yVelocity = 0;
                        PlayAnimation("player_climb");
                        GetComponent<Animator>().speed = 0;
                    }
                    else
                    {
                        transform.position = originalPos;
                    }
                }
            }
        }
        if (_climbing)
		{
            if (InputUp && !InputDown)
            {
                _physics.TryMove(Direction4.Up, kClimbSpeed * Time.deltaTime);
                GetComponent<Animator>().speed = 1;
                if (!TouchingLadder())
                {
                    _climbing = false;
                    PlayAnimation("player_idle");
                    _yVelocity = 0;
                }
            }
            else if (InputDown && !InputUp)
            {
                _physics.TryMove(Direction4.Down, kClimbSpeed * Time.deltaTime);
                GetComponent<Animator>().speed = 1;
                if (_physics.IsGrounded())
                {
                    PlayAnimation("player_idle");
                    _yVelocity = 0;
                    _climbing = false;
                }
            }
            else
            {
                PlayAnimation("player_climb");
                GetComponent<Animator>().speed = 0;
            }
        }
    }

    /// <summary>
    /// Returns the first collider on the LadderSpines layer that overlaps the player, or null. The
    /// one-slot array caps the results at one.
    /// </summary>
    Collider2D TouchingLadder()
    {
        var filter = new ContactFilter2D();

        filter.layerMask = LayerMask.GetMask("LadderSpines");
        filter.useLayerMask = true;

        Collider2D[] results = new Collider2D[1];
        var overlap = _collider.OverlapCollider(filter, results);
        if (overlap == 0)
        {
            return null;
        }
        return results[0];
    }

	/// <summary>
	/// A station the player can interact with takes priority. If any station overlaps, a held item
	/// is never used, even when that station refuses the player. Empty hands can still pick up the
	/// nearest pickable item.
	/// </summary>
	void UpdateInteractions()
	{
		var station = GetClosestStation();
		if (station != null)
		{
            if (station.CanInteract(this))
            {
                station.MarkHighlighted();
                if (InputPressInteract)
                {
                    if (TryToInteractWithStation(station))
                    {
                        return;
                    }
                }
            }
		}


        if (HeldItem != null && station == null)
		{
            if (HeldItem.CanUse(this) && InputPressInteract)
			{
                HeldItem.TryUse(this);
            }
            return;

        }
        if (HeldItem == null)
        {
            var item = GetClosestItem();
			if (item != null)
			{
                item.MarkHighlighted();
                if (InputPressInteract)
                {
                    if (TryToInteractWithItem(item))
                    {
                        return;
                    }
                }
            }
		}

	}

	bool TryToInteractWithStation(Station station)
    {
        // Always reports success, so an interact press on a station never also uses or picks up an
        // item.
        station.Interact(this);

        return true;
    }

    /// <summary>
    /// Scans every Station in the scene each frame. Only stations whose BoxCollider2D bounds
    /// overlap the player count, and the one with the smallest squared 2D pivot distance wins; on a
    /// tie the first found stays.
    /// </summary>
    Station GetClosestStation()
	{
        Station closest = null;
        float closestD = 0;

		Station[] stations = GameObject.FindObjectsOfType<Station>();

        foreach (var s in stations)
        {
            var collider = s.GetComponent<BoxCollider2D>();
            if (collider.bounds.Intersects(_collider.bounds))
            {
                float d = ((Vector2)(s.transform.position - transform.position)).sqrMagnitude;
                if (closest == null || d < closestD)
                {
                    closest = s;
                    closestD = d;
                }
            }
        }

        return closest;
    }

	bool TryToInteractWithItem(Item item)
    {
        PickUp(item);

        return true;
    }

    /// <summary>
    /// Same search as GetClosestStation, but skips items that report they can't be picked up.
    /// </summary>
    Item GetClosestItem()
    {
        Item closest = null;
        float closestD = 0;

        Item[] items = GameObject.FindObjectsOfType<Item>();

        foreach (var s in items)
        {
            if (!s.CanBePickedUp())
            {
                continue;
            }
            var collider = s.GetComponent<BoxCollider2D>();
            if (collider.bounds.Intersects(_collider.bounds))
            {
                float d = ((Vector2)(s.transform.position - transform.position)).sqrMagnitude;
                if (closest == null || d < closestD)
                {
                    closest = s;
                    closestD = d;
                }
            }
        }

        return closest;
    }

	/// <summary>
	/// Owner is set at once, but HeldItem stays null until the tween completes. _pickingUpItem
	/// blocks movement and interaction meanwhile. The item is passed through the tween as
	/// FinishPickupItem's argument.
	/// </summary>
	public void PickUp(Item item)
	{
        item.Owner = this;
        _pickingUpItem = true;
        AudioManager.PlaySound("Sfx/pickup");
        GetComponent<Animator>().speed = 1;
        _animator.Play("player_pickup", AnimatorManager.Transition.DontRepeat);
        LeanTween.move(item.gameObject, _heldItemTransform.position, kItemPickupTime).setOnComplete(FinishPickupItem, item);
	}

    void FinishPickupItem(object item)
	{
        HeldItem = item as Item;
        HeldItem.transform.position = _heldItemTransform.transform.position;
        // Parenting makes the item follow the anchor, and with it the player, from now on.
        HeldItem.transform.parent = _heldItemTransform;
        _pickingUpItem = false;
	}

    /// <summary>
    /// Fails without changing anything if the snapped cell already holds another item. Callers must
    /// ensure HeldItem is set, because CheckAvailable reads it.
    /// </summary>
    public bool TryDrop()
	{
        var dropPos = SnapToGrid(transform.position);
        if (!CheckAvailable(dropPos))
		{
            return false;
		}

        HeldItem.Owner = null;

        HeldItem.transform.position = dropPos;
        HeldItem.transform.parent = null;
        HeldItem = null;
        GetComponent<Animator>().speed = 1;
        _animator.Play("player_drop", AnimatorManager.Transition.DontRepeat);
        AudioManager.PlaySound("Sfx/putdown");

        return true;
    }

    static Vector2 SnapToGrid(Vector2 position)
    {
        // Cells are 25 units wide, with x centres offset by 12.5 and y at multiples of 25. For
        // example, x = 40 becomes round(1.1) * 25 + 12.5 = 37.5, and y = 30 becomes round(1.2) *
        // 25 = 25.
        float x = Mathf.RoundToInt((position.x - 12.5f) / 25) * 25 + 12.5f;
        float y = Mathf.RoundToInt(position.y / 25) * 25;
        return new Vector2(x, y);
    }

    public bool CheckAvailable(Vector2 position)
    {
        // The 25 by 25 box, centred 12.5 above the snapped point, covers exactly one cell on the
        // Items layer. The held item's own collider is ignored.
        Collider2D[] availableCollider = Physics2D.OverlapBoxAll(new Vector2(position.x, position.y + 12.5f), new Vector2(25, 25), 0, LayerMask.GetMask("Items"));
        foreach (var collider in availableCollider)
        {
            if (collider == HeldItem.GetComponent<Collider2D>())
            {
                continue;
            }
            return false;
        }
        return true;
    }

	void UpdateInputs()
	{
        // In single-player mode, every unselected player has all flags cleared, so only the
        // selected player reacts, and it reads both players' axes.
        if (!Settings.CoopEnabled)
        {
            if (GameController.Instance.SelectedPlayer != PlayerNumber)
			{
                InputLeft = false;
                InputRight = false;
                InputUp = false;
                InputDown = false;
                InputPressLeft = false;
                InputPressRight = false;
                InputPressUp = false;
                InputPressDown = false;
                InputPressJump = false;
                InputPressInteract = false;
                return;
            }


            InputPressLeft = (Input.GetAxis("p0x") < 0 || Input.GetAxis("p1x") < 0) && !InputLeft;
            InputPressRight = (Input.GetAxis("p0x") > 0 || Input.GetAxis("p1x") > 0) && !InputRight;
            InputPressUp = (Input.GetAxis("p0y") < 0 || Input.GetAxis("p1y") < 0) && !InputUp;
            InputPressDown = (Input.GetAxis("p0y") > 0 || Input.GetAxis("p1y") > 0) && !InputDown;
            InputLeft = Input.GetAxis("p0x") < 0 || Input.GetAxis("p1x") < 0;
            InputRight = Input.GetAxis("p0x") > 0 || Input.GetAxis("p1x") > 0;
            InputUp = Input.GetAxis("p0y") < 0 || Input.GetAxis("p1y") < 0;
            InputDown = Input.GetAxis("p0y") > 0 || Input.GetAxis("p1y") > 0;
            InputPressInteract = Input.GetButtonDown("p0interact") || Input.GetButtonDown("p1interact");
            return;

        }

        // In co-op mode, each player reads only its own axes and interact button. Jump presses are
        // always false here.
        if (PlayerNumber == 0)
		{
            InputPressLeft = Input.GetAxis("p0x") < 0 && !InputLeft;
            InputPressRight = Input.GetAxis("p0x") > 0 && !InputRight;
            InputPressUp = Input.GetAxis("p0y") < 0 && !InputUp;
            InputPressDown = Input.GetAxis("p0y") > 0 && !InputDown;
            InputLeft = Input.GetAxis("p0x") < 0;
            InputRight = Input.GetAxis("p0x") > 0;
            InputUp = Input.GetAxis("p0y") < 0;
            InputDown = Input.GetAxis("p0y") > 0;
            InputPressJump = false;
            InputPressInteract = Input.GetButtonDown("p0interact");
        }
        else
        {
            InputPressLeft = Input.GetAxis("p1x") < 0 && !InputLeft;
            InputPressRight = Input.GetAxis("p1x") > 0 && !InputRight;
            InputPressUp = Input.GetAxis("p1y") < 0 && !InputUp;
            InputPressDown = Input.GetAxis("p1y") > 0 && !InputDown;
            InputLeft = Input.GetAxis("p1x") < 0;
            InputRight = Input.GetAxis("p1x") > 0;
            InputUp = Input.GetAxis("p1y") < 0;
            InputDown = Input.GetAxis("p1y") > 0;
            InputPressJump = false;
            InputPressInteract = Input.GetButtonDown("p1interact");
        }
    }

    void PlayAnimation(string anim)
    {
        // Carrying adds a suffix, so "player_walk" becomes "player_walk_hold". Climb, pickup and
        // drop keep a single version.
        if (HeldItem != null && anim != "player_climb" && anim != "player_pickup" && anim != "player_drop")
		{
            anim += "_hold";
		}
        _animator.Play(anim, AnimatorManager.Transition.DontRepeat);
    }
}
