using UnityEngine;

namespace Tiled2Unity
{
    /// <summary>
    /// Base component of the objects imported from a Tiled map's object layers.
    /// </summary>
    public class TmxObject : MonoBehaviour
    {
    }
}
