/*
 * Logs an error each frame it remains in a scene, naming its XML path and GameObject, so leftovers
 * from an import get noticed.
 */
using UnityEngine;

namespace Tiled2Unity
{
    public class ImportBehaviour : MonoBehaviour
    {
        public string Tiled2UnityXmlPath = string.Empty;
        public string ExporterTiled2UnityVersion = "tiled2unity.version.not.set";

        private void Update()
        {
            Debug.LogError(string.Format("ImportBehaviour based on '{0}' left in scene after importing. Check if import was successful and remove this object from scene {1}", Tiled2UnityXmlPath, this.gameObject.name));
        }
    }
}
