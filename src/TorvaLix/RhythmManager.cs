using UnityEngine;
using UnityEngine.SceneManagement;

namespace TorvaLix
{
    /// <summary>
    /// An empty component with no fields or methods.
    /// </summary>
    public class RhythmManager : MonoBehaviour
    {
    }
}
