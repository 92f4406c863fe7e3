/*
 * Base class for interactive stations. Subclasses override CanInteract and Interact, and stations
 * with a minigame hold one player through LockPlayer and release them with UnlockPlayer. Update
 * sets the sprite material's _Highlight value every frame from a one-frame highlight request or an
 * active lock, so a subclass that overrides Update must call base.Update.
 */
using TorvaLix;
using UnityEngine;

public class Station : MonoBehaviour
{
    protected SpriteRenderer _renderer = null;

    private bool _highlight = false;

    /// <summary>
    /// The player currently locked to this station, or null; at most one at a time.
    /// </summary>
    [System.NonSerialized]
    public Player _lockedPlayer = null;

    /// <summary>
    /// Keys that minigames may prompt for.
    /// </summary>
    protected KeyCode[] promptKeys = { KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.UpArrow, KeyCode.DownArrow };

    protected virtual void Awake()
    {
        _renderer = GetComponent<SpriteRenderer>();
    }

    public virtual bool CanInteract(Player player)
    {
        return false;
    }

    public virtual void Interact(Player player)
    {

    }

    /// <summary>
    /// A second lock is refused with an error, and the first player stays locked. Clearing
    /// InputPressInteract keeps the press that started the interaction from counting inside the
    /// station's game.
    /// </summary>
    protected void LockPlayer(Player player)
    {
        if (_lockedPlayer != null)
        {
            Debug.LogErrorFormat("Error!  Player {0} is already locked!", _lockedPlayer.PlayerNumber);
            return;
        }
        _lockedPlayer = player;
        player.LockToStation(this);
        player.InputPressInteract = false;
    }

    /// <summary>
    /// Needs a locked player, since it dereferences _lockedPlayer.
    /// </summary>
    protected void UnlockPlayer()
    {
        _lockedPlayer.UnlockFromStation();
        _lockedPlayer = null;
    }

    /// <summary>
    /// Lasts one frame: Update clears the flag, so the caller must mark the station again every
    /// frame to keep it lit.
    /// </summary>
    public void MarkHighlighted()
    {
        _highlight = true;
    }

    protected virtual void Update()
    {
        if (_highlight || _lockedPlayer != null)
        {
            _renderer.material.SetFloat("_Highlight", 1.0f);
            _highlight = false;
        }
        else
        {
            _renderer.material.SetFloat("_Highlight", 0.0f);
        }
    }
}
