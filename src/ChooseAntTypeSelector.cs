/*
 * Holds the single chosen ant type for the main menu, checks it against the game model, and shows
 * it on the buttons and labels. Start maps child buttons by antTypeName and then applies the
 * serialized initial choice. Later, buttons write ChosenAntType when pressed.
 */
using System.Collections.Generic;
using UnityEngine;
using AntWar.Model;

namespace AntWar
{
    [AddComponentMenu("AntWar/UI/Screen/Main Menu/Choose Ant Type Selector")]
    public class ChooseAntTypeSelector : MonoBehaviour
    {
        private Dictionary<string, ChooseAntTypeButton> _buttons;
        private string _chosenAntType;

        [SerializeField]
        private string _initialChosenAntType;

        [SerializeField]
        private UILabel _antTypeLabel;

        [SerializeField]
        private UILabel _descriptionLabel;

        public static ChooseAntTypeSelector Instance { get; private set; }

        public string ChosenAntType
        {
            get { return _chosenAntType; }
            set
            {
                if (value == _chosenAntType)
                {
                    return;
                }

                AntSystemModel model = Game.Model;
                // An unknown or empty name falls back to the model's first ant type by calling
                // this setter again, with a warning only when a non-empty name was given.
                AntTypeRecord antType = model.AntTypes.TryLookup(value);
                if (antType == null)
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        Debug.LogWarning(string.Format("Specified ant type '{0}' not found in model.", value));
                    }

                    ChosenAntType = model.AntTypes[0].Name;
                    return;
                }

                // The previous button is deselected first so that only one button shows the
                // selected scale. The guard covers the first assignment, when no type has been
                // chosen yet.
                if (!string.IsNullOrEmpty(_chosenAntType) && _buttons.ContainsKey(_chosenAntType))
                {
                    _buttons[_chosenAntType].Selected = false;
                }

                _chosenAntType = value;
                // This needs a child button whose antTypeName matches the model's name, and it
                // reads _buttons, which Start fills, so the setter cannot work before Start.
                _buttons[value].Selected = true;

                if (_antTypeLabel != null)
                {
                    _antTypeLabel.text = antType.Name;
                }

                if (_descriptionLabel != null)
                {
                    _descriptionLabel.text = antType.Description;
                }
            }
        }

        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            _buttons = new Dictionary<string, ChooseAntTypeButton>();
            foreach (ChooseAntTypeButton button in GetComponentsInChildren<ChooseAntTypeButton>())
            {
                _buttons[button.antTypeName] = button;
            }

            ChosenAntType = _initialChosenAntType;
        }
    }
}
