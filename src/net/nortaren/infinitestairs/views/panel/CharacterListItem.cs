/*
 * Builds one cell of the character picker: it shows a character's name, avatar, and either an
 * owned tag or the day the character unlocks, highlights itself when it is the selected one, and
 * lets a click pick it. CharacterSelectPanel sets CharacterData and Index right after
 * instantiating the cell, and Start reads both to fill it in. Clicks go out through
 * CharSelectedSignal, and every live cell listens to that same signal to move the highlight.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using net.nortaren.infinitestairs.config;
using strange.extensions.mediation.impl;
using TMPro;
using UnityEngine.UI;
using net.nortaren.infinitestairs.gamesignal;
using net.nortaren.infinitestairs.models.level;
using Fabric.Answers;

namespace net.nortaren.infinitestairs.views.panel
{
    public class CharacterListItem : View
    {
        [SerializeField]
        private Sprite _defaultBg;

        [SerializeField]
        private Sprite _selectedBg;

        [SerializeField]
        private TextMeshProUGUI _nameLabel;

        [SerializeField]
        private TextMeshProUGUI _dayLabel;

        [SerializeField]
        private Image _profileImage;

        [SerializeField]
        private Image _nameBgImage;

        [SerializeField]
        private Image _dayBgImage;

        [SerializeField]
        private GameObject _dayGo;

        //Not Injected
        public CharacterData CharacterData;

        //Not injected
        public int Index;

        //References
        private Button _button;

        [Inject]
        public GameModel GameModel { get; set; }

        [Inject]
        public CharSelectedSignal CharSelectedSignal { get; set; }

        protected override void Start()
        {
            _button = GetComponent<Button>();

            // Selectable characters get a click handler. Others get a disabled button and show
            // their unlock day, which is stored zero-based, so an UnlockDay of 0 reads as DAY 1.
            if (GameModel.IsSelectableChar(Index))
            {
                _button.onClick.AddListener(SelectChar);
                _nameLabel.text = CharacterData.Name;
                _dayLabel.text = "OWNED";
            }
            else
            {
                _button.enabled = false;
                _nameLabel.text = CharacterData.Name;
                _dayLabel.text = "DAY " + (CharacterData.UnlockDay + 1);
            }

            // Draws the highlight for the current selection straight away, before any signal
            // arrives.
            UpdateChar(GameModel.GetSelectedChar());

            CharSelectedSignal.AddListener(CharSelectedHandler);
        }

        private void CharSelectedHandler(int index)
        {
            UpdateChar(index);
        }

        private void UpdateChar(int newIndex)
        {
            if (CharacterData == null)
                return;

            _profileImage.sprite = CharacterData.AvatarPicture;
            _profileImage.SetNativeSize();

            // Coin characters never get the highlight: the day tag is hidden and the name set in
            // Start is replaced by a question mark.
            if (CharacterData.UnlockType == UnlockType.Coin)
            {
                _dayGo.SetActive(false);
                _nameLabel.text = "?";
            }
            else
            {
                CheckActive(newIndex);
            }
        }

        public void SelectChar()
        {
            // Clicks on coin characters, locked ones or the one already selected do nothing, so
            // the signal fires only on a real change.
            if (CharacterData.UnlockType == UnlockType.Coin
                || !GameModel.IsSelectableChar(Index) 
                || GameModel.GetSelectedChar() == Index)
            {
               return;
            }

            Answers.LogCustom("character_selected", new Dictionary<string, object>() { { "Character ID", Index.ToString() } });

            // Every cell, and PlayerController, reacts to this dispatch; here it re-runs
            // UpdateChar with the new index.
            CharSelectedSignal.Dispatch(Index);
        }

        private void CheckActive(int newIndex)
        {
            if (Index == newIndex)
            {
                _nameBgImage.sprite = _selectedBg;
                _dayBgImage.sprite = _selectedBg;
            }
            else
            {
                _nameBgImage.sprite = _defaultBg;
                _dayBgImage.sprite = _defaultBg;
            }
        }

        /// <summary>
        /// CharacterSelectPanel destroys cells each time it shows, so both listeners are removed
        /// here to keep the shared signal from calling dead cells.
        /// </summary>
        protected override void OnDestroy()
        {
            _button.onClick.RemoveListener(SelectChar);

            CharSelectedSignal.RemoveListener(CharSelectedHandler);
        }
    }
}
