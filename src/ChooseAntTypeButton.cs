/*
 * Shows one ant type choice in the main menu. A press passes antTypeName to the selector
 * singleton, which then sets Selected, and that resizes the first child.
 */
using UnityEngine;
using AntWar.Model;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Screen/Main Menu/Choose Ant Type Button")]
    public class ChooseAntTypeButton : MonoBehaviour
    {
        public string antTypeName;
        public float normalScale = 0.7f;
        public float selectedScale = 1;

        private bool _selected;

        public bool Selected
        {
            get { return _selected; }
            set
            {
                // An unchanged value returns early without rescaling. Awake applies normalScale
                // because _selected starts false.
                if (value == _selected)
                {
                    return;
                }

                _selected = value;
                UpdateButtonScale();
            }
        }

        private void Awake()
        {
            UpdateButtonScale();
        }

        void OnPress()
        {
            ChooseAntTypeSelector.Instance.ChosenAntType = antTypeName;
        }

        private void UpdateButtonScale()
        {
            Transform child = transform.GetChild(0);
            child.localScale = Selected ? new Vector3(selectedScale, selectedScale, selectedScale) : new Vector3(normalScale, normalScale, normalScale);
        }
    }
}
