using UnityEngine;

/// <summary>
/// Moves the object onto the camera's pixel grid just before each camera draws it, then puts the
/// real position back after drawing, so movement logic never works from the snapped value.
/// </summary>
public class PixelSnap : MonoBehaviour
{
    private Sprite sprite;
    private Vector3 actualPosition;
    private bool shouldRestorePosition = false;

    private void Start()
    {
        var spriteRenderer = GetComponent<SpriteRenderer>();
        if (spriteRenderer != null)
        {
            sprite = spriteRenderer.sprite;
        }
    }

    /// <summary>
    /// Runs once for each camera about to draw this object. It does nothing unless that camera has
    /// a PixelPerfectCamera with retroSnap on.
    /// </summary>
    private void OnWillRenderObject()
    {
        var cam = Camera.current;
        if (!cam)
        {
            return;
        }

        var ppc = cam.GetComponent<PixelPerfectCamera>();
        var retroSnap = ppc == null ? false : ppc.retroSnap;
        if (!retroSnap)
        {
            return;
        }

        // The flag and saved position must be set before the object moves, so that OnRenderObject
        // can restore the unsnapped position.
        shouldRestorePosition = true;
        actualPosition = transform.position;

        // Compute the camera pixel size, i.e. how big is a camera's pixel in world units.
        // If this were a 3D camera, it would actually need to be per xyz dimension, but since it's only 1 pixel in size in one direction anyway, it doesn't matter.
        float cameraPixelsPerSingleUnit = cam.pixelHeight / (2 * cam.orthographicSize);
        // For example, a camera 240 pixels high with orthographicSize 5 gives 24 pixels per unit,
        // so one camera pixel is 1/24 of a unit.
        float cameraPixelSize = 1 / cameraPixelsPerSingleUnit;

        // Compute the position of the pixel grid in world units, of the current camera.
        Vector2 pixelGridOrigin = cam.transform.position.xy();

        // Compute the absolute position of this object in world units.
        Vector2 absoluteObjectPosition = actualPosition.xy();

        // Compute the relative position of this object compared to the camera in world units, ignoring camera angle. (This is _not_ rotated the same way the camera is rotated!)
        Vector2 relativeObjectPosition = absoluteObjectPosition - pixelGridOrigin;

        // Compute the required half pixel offset, so that the pixel grid of the odd camera is aligned.
        Vector2 cameraHalfPixelOffset = new Vector2(0, 0);
        // With an odd pixel count the grid centre falls in the middle of a pixel, so the grid is
        // shifted by half a pixel on that axis.
        cameraHalfPixelOffset.x = (cam.pixelWidth % 2 == 0) ? 0 : 0.5f;
        cameraHalfPixelOffset.y = (cam.pixelHeight % 2 == 0) ? 0 : 0.5f;

        Vector2 spriteUnitifiedPivotCorrectionOffset = new Vector2(0, 0);
        Vector2 halfPixelOffsetBetterPivots = new Vector2(0, 0);

        if (sprite != null)
        {
            // Keeps only the fractional part of the pivot. For example, a pivot of (8.5, 3) gives
            // (0.5, 0).
            Vector2 originalPivot = sprite.pivot - new Vector2(Mathf.Floor(sprite.pivot.x), Mathf.Floor(sprite.pivot.y));

            if (retroSnap)
            {
                halfPixelOffsetBetterPivots = originalPivot;
            }
            else
            {
                // Compute the spritePivotOffset. This can only be calculated from a sprite, not from uvs!
                float cameraToSpriteSize = cameraPixelsPerSingleUnit / sprite.pixelsPerUnit;
                originalPivot *= cameraToSpriteSize;
                halfPixelOffsetBetterPivots = originalPivot - new Vector2(Mathf.Floor(originalPivot.x), Mathf.Floor(originalPivot.y));
                spriteUnitifiedPivotCorrectionOffset = originalPivot - halfPixelOffsetBetterPivots;
            }
        }

        if (retroSnap)
        {
            // For retro, we don't seem to be able to rely on cameraPixelSize being the smallest unit, since its calculation is actually not precise, and precision errors eventually accumulate to one pixel.
            // In that case, we should instead rely on the pixels per unit scale (which does need to be constant), defined by a separate script.
            // Then we can just compute the scale of the camera compared to the assets, and use that with the Round function to get a completely stable result.
            // This doesn't get complicated by dividing with too small values.

            float assetsPixelsPerSingleUnit = ppc.assetsPixelsPerUnit;
            float assetsPixelSize = 1 / assetsPixelsPerSingleUnit;

            // For example, 24 camera pixels per unit against assets at 16 pixels per unit gives
            // a scale of 1.5, so a half-pixel offset of 0.5 becomes about 0.333 asset pixels.
            float cameraToAssetsScale = cameraPixelsPerSingleUnit / assetsPixelsPerSingleUnit;
            cameraHalfPixelOffset.x /= cameraToAssetsScale;
            cameraHalfPixelOffset.y /= cameraToAssetsScale;

            // Converts to asset pixels, rounds, then adds the offsets back, so the result lands on
            // the shifted grid. At 16 pixels per unit with no offsets, x = 1.03 becomes 16.48,
            // rounds to 16, and gives 1.0.
            relativeObjectPosition.x = (Mathf.Round(relativeObjectPosition.x / assetsPixelSize - cameraHalfPixelOffset.x - halfPixelOffsetBetterPivots.x) + cameraHalfPixelOffset.x + halfPixelOffsetBetterPivots.x) * assetsPixelSize;
            relativeObjectPosition.y = (Mathf.Round(relativeObjectPosition.y / assetsPixelSize - cameraHalfPixelOffset.y - halfPixelOffsetBetterPivots.y) + cameraHalfPixelOffset.y + halfPixelOffsetBetterPivots.y) * assetsPixelSize;
        }
        else
        {
            relativeObjectPosition.x = (Mathf.Round((relativeObjectPosition.x / cameraPixelSize) - cameraHalfPixelOffset.x - halfPixelOffsetBetterPivots.x) + cameraHalfPixelOffset.x + halfPixelOffsetBetterPivots.x + spriteUnitifiedPivotCorrectionOffset.x) * cameraPixelSize;
            relativeObjectPosition.y = (Mathf.Round((relativeObjectPosition.y / cameraPixelSize) - cameraHalfPixelOffset.y - halfPixelOffsetBetterPivots.y) + cameraHalfPixelOffset.y + halfPixelOffsetBetterPivots.y + spriteUnitifiedPivotCorrectionOffset.y) * cameraPixelSize;
        }

        // Add the world space position again, to get world space position.
        absoluteObjectPosition = relativeObjectPosition + pixelGridOrigin;
        // Z comes from the saved position so depth order is not changed by snapping.
        transform.position = new Vector3(absoluteObjectPosition.x, absoluteObjectPosition.y, actualPosition.z);
    }

    private void OnRenderObject()
    {
        // The flag is cleared so each snap is restored only once.
        if (shouldRestorePosition)
        {
            shouldRestorePosition = false;
            transform.position = actualPosition;
        }
    }
}
