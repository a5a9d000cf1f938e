/*
 * On press-down, sets the target object's active state to the configured value; a release or a
 * null target does nothing.
 */
using UnityEngine;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Button Press Activate")]
    public class UIButtonPressActivate : MonoBehaviour
    {
        public GameObject target;
        public bool state = true;

        void OnPress(bool pressed)
        {
            if (pressed && (target != null))
                NGUITools.SetActive(target, state);
        }
    }
}
