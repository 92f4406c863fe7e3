/*
 * Scrolls the object upward from its start position at scrollSpeed, wrapping back every tileSizeZ
 * units to loop.
 */
using UnityEngine;

public class Scroller : MonoBehaviour
{
    private Vector3 startPosition;
    public float scrollSpeed;
    public float tileSizeZ = 1f;

    private void Start()
    {
        startPosition = transform.position;
    }

    private void Update()
    {
        float y = Mathf.Repeat(Time.time * scrollSpeed, tileSizeZ);
        transform.position = startPosition + Vector3.up * y;
    }
}
