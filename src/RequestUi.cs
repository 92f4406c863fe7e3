/// <summary>
/// The bubble over a delivery station that shows the requested item.
/// </summary>
public class RequestUi : NotificationBubble
{
    public void ShowRequest(Item.IdType idType)
    {
        Show(idType);
    }
}
