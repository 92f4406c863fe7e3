using UnityEngine;

namespace TorvaLix
{
    // Destroys the particle system's game object once the particle system is finished.
    public class ParticleCleanup : MonoBehaviour
    {
        // NOTE: If you override this or any other MonoBehaviour function in a child class, be sure
        // to call the corresponding ConstructComponent() function (for Unity API calls like renderer, etc),
        // or your own ConstructYourComponent() function for any other field initialization you need.
        protected virtual void Start()
        {
            ParticleSystem system = this.GetRequiredComponent<ParticleSystem>();

            // Waits for the emission duration plus both startLifetime constants, leaving margin
            // for the last particles. Curve lifetimes are not read, and looping systems are
            // destroyed after this time all the same.
            float duration = system.main.duration + system.main.startLifetime.constant + system.main.startLifetime.constantMax;
            Destroy(gameObject, duration);
        }
    }
}
