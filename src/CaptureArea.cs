/*
 * Logs every collider that enters this trigger, and logs again when that collider belongs to the
 * full-indicator image's object.
 */
using UnityEngine;
using UnityEngine.UI;

public class CaptureArea : MonoBehaviour
{
    [SerializeField] private Image _fullIndicator = null;
    private LizardStation station;

    private void OnTriggerEnter(Collider other)
    {
        print("OnTriggerCalled");
        if (other.gameObject == _fullIndicator.gameObject)
        {
            print("~~~~~~~~~~~~Target area");
        }
    }
}
