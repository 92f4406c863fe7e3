using UnityEngine.Events;

namespace TorvaLix
{
    /// <summary>
    /// A concrete, non-generic, serializable subclass, so fields of this event type can be
    /// serialized.
    /// </summary>
    [System.Serializable]
    public class IntEvent : UnityEvent<int>
    {
    }
}
