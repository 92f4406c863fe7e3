using UnityEngine;

namespace TorvaLix
{
    public class DestroyAfterSeconds : MonoBehaviour
    {
        [SerializeField]
        float _time = 1;

        // NOTE: If you override this or any other MonoBehaviour function in a child class, be sure
        // to call the corresponding ConstructComponent() function (for Unity API calls like renderer, etc),
        // or your own ConstructYourComponent() function for any other field initialization you need.
        protected virtual void Start()
        {
            // The timer starts at Start, not Awake. A _time of 0 destroys the object at the end of
            // the current frame.
            Destroy(gameObject, _time);
        }
    }
}
