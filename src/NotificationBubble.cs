using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bubble showing one icon above a station. Hiding deactivates the whole bubble.
/// </summary>
public class NotificationBubble : MonoBehaviour
{
    [SerializeField] private Image _icon = null;

    public void Show(string iconPath)
    {
        _icon.sprite = Resources.Load<Sprite>(iconPath);
        gameObject.SetActive(true);
    }

    public void Show(Item.IdType idType)
    {
        Show(Item.kItemImagePaths[idType]);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
