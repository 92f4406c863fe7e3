/*
 * Abstract MonoBehaviour base; GroupLayer, ObjectLayer and TileLayer share its Offset.
 */
using UnityEngine;

namespace Tiled2Unity
{
    public abstract class Layer : MonoBehaviour
    {
        public Vector2 Offset;

    }
}
