/*
 * Lets a keyboard key drive a button by sending the same OnPress and OnClick messages that pointer
 * input delivers.
 */
using UnityEngine;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Button Key Press")]
    public class UIButtonKey : MonoBehaviour
    {
        public KeyCode keyCode;

        void Update()
        {
            // Ignored while a text input has focus, so typing does not trigger the button.
            if (UICamera.inputHasFocus)
                return;

            if (Input.GetKeyDown(keyCode))
                base.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);

            if (Input.GetKeyUp(keyCode))
            {
                base.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
                // On release, OnPress(false) comes before OnClick, as in a completed click.
                base.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
