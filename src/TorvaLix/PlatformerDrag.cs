/*
 * Empty component that adds no fields or behaviour to its GameObject.
 */
using UnityEngine;

namespace TorvaLix
{
    public class PlatformerDrag : MonoBehaviour
    {
    }
}
