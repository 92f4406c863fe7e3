using UnityEngine;

namespace TorvaLix
{
    /// <summary>
    /// Reads Unity's named buttons.
    /// </summary>
    public static class InputManager
    {
        public static bool Check(string buttonName)
        {
            return Input.GetButton(buttonName);
        }

        /// <summary>
        /// True only on the frame the button went down.
        /// </summary>
        public static bool Pressed(string buttonName)
        {
            return Input.GetButtonDown(buttonName);
        }
    }
}
