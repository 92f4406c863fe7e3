/*
 * Shows or hides its MeshRenderer on a repeating cycle. A timer advances by frame time and is
 * wrapped into one TotalAnimationTime period. The renderer is on only while the timer is inside
 * the window that starts at StartTime and lasts Duration.
 */
using UnityEngine;

namespace Tiled2Unity
{
    public class TileAnimator : MonoBehaviour
    {
        private float timer;
        private MeshRenderer meshRenderer;

        public float StartTime = -1f;
        public float Duration = -1f;
        public float TotalAnimationTime = -1f;

        private void Awake()
        {
            this.meshRenderer = this.GetComponent<MeshRenderer>();
        }


        private void Start()
        {
            this.timer = 0;
        }

        private void Update()
        {
            this.timer += Time.deltaTime;

            // A loop rather than one subtraction also copes with a frame longer than a whole
            // period.
            while (this.timer > this.TotalAnimationTime)
            {
                this.timer -= this.TotalAnimationTime;
            }

            // With total 1, start 0.25 and duration 0.25, the renderer shows from 0.25 up to, but
            // not including, 0.5 in each cycle.
            this.meshRenderer.enabled = (this.timer >= StartTime) && (this.timer < StartTime + Duration);
        }

    }
}
