using TorvaLix;
using UnityEngine;

/// <summary>
/// Brings a crow with a request to every delivery station that has none queued. A station with no
/// Bird gets a new crow at the station; the request is drawn from the scene's list.
/// </summary>
public class BirdSpawner : MonoBehaviour
{
    private const string kBirdPrefabPath = "Characters/Crow";

    [SerializeField] private Item.IdType[] _requestTypes = null;

    protected virtual void Update()
    {
        foreach (DeliveryStation station in FindObjectsOfType<DeliveryStation>())
        {
            if (station.HasRequestQueued())
            {
                continue;
            }

            if (station.Bird == null)
            {
                station.Bird = Utils.InstantiatePrefab(kBirdPrefabPath);
                station.Bird.transform.position = station.transform.position;
            }
            station.QueueRequest(_requestTypes[Random.Range(0, _requestTypes.Length)], station.Bird);
        }
    }
}
