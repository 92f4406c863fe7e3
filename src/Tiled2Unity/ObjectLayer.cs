/*
 * A Layer that stores a Color beside the inherited Offset.
 */
using UnityEngine;

namespace Tiled2Unity
{
    public class ObjectLayer : Layer
    {
        public Color Color;

    }
}
