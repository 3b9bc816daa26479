/*
 * Text field that edits its text through the platform touch keyboard. A press or Interact selects
 * it, takes focus, opens the keyboard and starts polling it each frame. Typed text is copied into
 * InputText, which filters allowed characters, forces case and refreshes the state visuals. Losing
 * focus to anything but the clear button deselects the field and closes the keyboard; finishing
 * the keyboard raises OnEnterPressed and clears focus.
 */
using System;
using UnityEngine;
using System.Text.RegularExpressions;

using Altetia.AssetManagement;
using Altetia.Events;
using Altetia.Util;
using Altetia.Interaction;
using Altetia.UIControl.Button;
using Altetia.Core;


namespace Altetia.UIControl.Text
{
    public class KTextInput : AbstractUIControl
    {
        ///////////////////////////////////////////////////////////
        // EDITOR VARIABLES
        ///////////////////////////////////////////////////////////
        [SerializeField]
        public GameObject NormalState;

        [SerializeField]
        public GameObject SelectedState;

        [SerializeField]
        public GameObject DisabledState;

        [SerializeField]
        public GameObject Cursor;

        [SerializeField]
        public float CursorOffset;

        [SerializeField]
        public KSimpleButton ClearBtn;

        [SerializeField]
        public Transform InputEndBounds;

        [SerializeField]
        public TouchScreenKeyboardType SoftKeyboardType = TouchScreenKeyboardType.Default;

        [SerializeField]
        public bool ShowOSInputFieldOnSoftKeyboard = false;

        /// <summary>
        /// Inserted verbatim into a regex character class, so ranges such as 0-9 work and
        /// characters with meaning inside a class need escaping; an empty value allows everything.
        /// </summary>
        [SerializeField]
        private string m_AllowedCharacters = string.Empty;

        [SerializeField]
        private bool m_UseAutoCorrection = false;

        [SerializeField]
        private bool m_IsAlert = false;

        [SerializeField]
        private bool m_IsPassword = false;

        [SerializeField]
        private TextCase m_ForceCase;

        /// <summary>
        /// Not serialized and only ever false here, so the keyboard opens single-line.
        /// </summary>
        private bool m_IsMultiline = false;
        ///////////////////////////////////////////////////////////
        // PRIVATE VARIABLES
        ///////////////////////////////////////////////////////////
        private float m_InputWidth;

        /// <summary>
        /// Set at the end of Start; until then, Interact only records a pending request.
        /// </summary>
        private bool m_IsInitialized = false;

        private bool m_ShouldInteractImmediately = false;

        /// <summary>
        /// Drives the selected visuals, the cursor and the clear button, and keeps PressInput from
        /// reopening the keyboard.
        /// </summary>
        private bool m_IsSelected;

        /// <summary>
        /// The current keyboard, or null after CloseTouchKeyboard dropped it before it finished.
        /// </summary>
        private TouchScreenKeyboard m_TouchKeyboard;

        private string m_InputText;

        ///////////////////////////////////////////////////////////
        // EVENTS
        ///////////////////////////////////////////////////////////
        public event EventHandler<Events.TextInputEventArgs> OnChange;

        public event EventHandler<Events.TextInputEventArgs> OnEnterPressed;

        ///////////////////////////////////////////////////////////
        // PROPERTIES
        ///////////////////////////////////////////////////////////
        public string InputText
        {
            get { return m_InputText; }
            // Validation can change the stored text again, so the getter may return something
            // other than what was assigned: with AllowedCharacters set to 0-9, assigning 'a1b2'
            // reads back as '12'.
            set
            {
                if (value != m_InputText)
                {
                    m_InputText = value;
                    ValidateInputText();
                }
            }
        }

        /// <summary>
        /// Like the other setting setters, this one reruns validation so the stored text and
        /// visuals follow the new value at once.
        /// </summary>
        public bool IsPassword
        {
            get { return m_IsPassword; }
            set
            {
                if (value == m_IsPassword) return;
                m_IsPassword = value;
                ValidateInputText();
            }
        }

        public string AllowedCharacters
        {
            get { return m_AllowedCharacters; }
            set
            {
                if (value == m_AllowedCharacters) return;
                m_AllowedCharacters = value;
                ValidateInputText();
            }
        }

        public TextCase ForceCase
        {
            get { return m_ForceCase; }
            set
            {
                if (value == m_ForceCase) return;
                m_ForceCase = value;
                ValidateInputText();
            }
        }

        ///////////////////////////////////////////////////////////
        // EVENT HANDLERS
        ///////////////////////////////////////////////////////////
        public override void Awake()
        {
            // All three state objects start hidden; the first RefreshState, triggered by Start
            // setting InputText, shows the right one.
            base.Awake();
            HideState(NormalState);
            HideState(SelectedState);
            HideState(DisabledState);
            addInteractionListeners();

            // The clear button is optional, and every use of it checks for null.
            if (ClearBtn != null)
            {
                ClearBtn.OnPressed += HandleClearBtnOnPressed;
                ClearBtn.OnFocusGained += HandleClearBtnOnFocusGained;
            }
        }

        private void addInteractionListeners()
        {
            OnFocusLost += HandleOnFocusLost;
            OnPressed += HandleOnPressed;
        }

        private void removeInteractionListeners()
        {
            OnFocusLost -= HandleOnFocusLost;
            OnPressed -= HandleOnPressed;
        }

        /// <summary>
        /// Opens the field as if it were pressed; before Start it sets a flag that Start acts on.
        /// </summary>
        public void Interact()
        {
            if (!m_IsInitialized)
            {
                m_ShouldInteractImmediately = true;
                return;
            }
            PressInput();
        }

        private void HandleClearBtnOnFocusGained(object _sender, InteractionEventArgs _args)
        {
            // Handing focus straight back to the field keeps it focused while the clear button is
            // used; HandleOnFocusLost ignores a move to the clear button.
            InteractionManager.Instance.FocusObject = this;
        }

        private void HandleClearBtnOnPressed(object _sender, InteractionEventArgs _args)
        {
            // Setting InputText raises no event, so OnChange is raised here; the keyboard is then
            // reopened so it starts from the empty text.
            InputText = string.Empty;
            EventUtil.NotifyEvent(OnChange, this, new TextInputEventArgs());
            CloseTouchKeyboard();
            OpenTouchKeyboard();
        }

        public override void Start()
        {
            base.Start();
            // m_InputText starts as null, so this assignment always counts as a change and runs
            // the first validation and RefreshState.
            InputText = string.Empty;
            m_IsInitialized = true;

            if (m_ShouldInteractImmediately)
            {
                m_ShouldInteractImmediately = false;
                PressInput();
            }
        }

        private void ValidateInputText()
        {
            // The class is negated, so every character outside the allowed set is removed; with
            // 0-9, 'a1b2' becomes '12'.
            if (m_AllowedCharacters != string.Empty)
            {
                Regex regex = new Regex("[^" + m_AllowedCharacters + "]");
                m_InputText = regex.Replace(m_InputText, string.Empty);
            }

            // Other TextCase values leave the text as it is.
            switch (m_ForceCase)
            {
                case TextCase.Lower:
                    m_InputText = m_InputText.ToLower();
                    break;

                case TextCase.Upper:
                    m_InputText = m_InputText.ToUpper();
                    break;
            }

            string displayText = string.Empty;
            if (m_IsPassword)
            {
                // Padding an empty string yields one '*' for each character of the text.
                displayText = displayText.PadRight(m_InputText.Length, '*');
            }
            else {
                displayText = m_InputText;
            }
            
            RefreshState();
        }

        protected override void RefreshState()
        {
            base.RefreshState();

            // The cursor and clear button show only while the field is selected, whether or not it
            // is enabled.
            Cursor.SetActive(m_IsSelected);
            if (ClearBtn != null)
            {
                ClearBtn.gameObject.SetActive(m_IsSelected);
            }
            // Disabled takes precedence over selection: a field that is selected but disabled
            // shows DisabledState.
            if (IsEnabled)
            {
                //only update textfield when we are enabled
                if (m_IsSelected)
                {
                    ShowState(SelectedState);
                }
                else
                {
                    ShowState(NormalState);
                }
            }
            else
            {
                ShowState(DisabledState);
            }
            RefreshCursorPosition();
        }

        private void RefreshCursorPosition()
        {
        }

        ///////////////////////////////////////////////////////////
        // EVENT HANDLERS
        ///////////////////////////////////////////////////////////
        private void HandleOnFocusLost(object sender, InteractionEventArgs e)
        {
            // Focus moving to the clear button keeps the field selected. The second clause covers
            // a field without a clear button losing focus to nothing, where the first comparison
            // would be null against null.
            if (InteractionManager.Instance.FocusObject != ClearBtn || (InteractionManager.Instance.FocusObject == null && ClearBtn == null))
            {
                m_IsSelected = false;
                // Polling stops along with selection, so the keyboard is read only while the field
                // is selected.
                UpdateUtil.OnUpdate -= HandleOnUpdate;
                RefreshState();
                CloseTouchKeyboard();
            }
        }

        private void HandleOnPressed(object sender, InteractionEventArgs e)
        {
            PressInput();
        }

        private void PressInput()
        {
            // Repeated presses while selected do nothing, so the update handler is attached and
            // the keyboard opened once per selection.
            if (!m_IsSelected)
            {
                InteractionManager.Instance.FocusObject = this;
                m_IsSelected = true;
                UpdateUtil.OnUpdate += HandleOnUpdate;
                RefreshState();
                OpenTouchKeyboard();
            }
        }

        private void HandleOnUpdate(object _sender, UpdateEventArgs _e)
        {
            string newText = m_InputText;
            bool hasChanged = false;
            // Text is read only while the keyboard is open and unfinished; once it is done, the
            // last text already copied is kept.
            if (m_TouchKeyboard != null && !m_TouchKeyboard.done && m_TouchKeyboard.active)
            {
                newText = m_TouchKeyboard.text;
                hasChanged = newText != m_InputText;
            }

            if (hasChanged)
            {
                // Assigning filters the typed text, so InputText can differ from the keyboard's
                // own text.
                InputText = newText;
                EventUtil.NotifyEvent(OnChange, this, new TextInputEventArgs());
            }

            if (m_TouchKeyboard != null)
            {
                // A finished keyboard counts as Enter. This method leaves the field selected, so
                // giving up focus is what ends editing.
                if (m_TouchKeyboard.done)
                {
                    EventUtil.NotifyEvent(OnEnterPressed, this, new TextInputEventArgs());
                    InteractionManager.Instance.FocusObject = null;
                }
            }
        }

        private void OpenTouchKeyboard() {
            // hideInput is a static keyboard setting, so it is set right before each open to apply
            // this field's choice; the keyboard starts from the current text.
            TouchScreenKeyboard.hideInput = !ShowOSInputFieldOnSoftKeyboard;
            m_TouchKeyboard = TouchScreenKeyboard.Open(m_InputText, SoftKeyboardType, m_UseAutoCorrection, m_IsMultiline, m_IsPassword, m_IsAlert);
        }

        private void  CloseTouchKeyboard() {
            // Only an unfinished keyboard is deactivated and dropped; a finished one stays
            // referenced.
            if (m_TouchKeyboard != null && !m_TouchKeyboard.done) {
                m_TouchKeyboard.active = false;
                m_TouchKeyboard = null;
            }
        }

        protected override void DisposeSelf()
        {
            removeInteractionListeners();
            if (ClearBtn != null)
            {
                ClearBtn.OnPressed -= HandleClearBtnOnPressed;
                ClearBtn.OnFocusGained -= HandleClearBtnOnFocusGained;
            }
            UpdateUtil.OnUpdate -= HandleOnUpdate;
            CloseTouchKeyboard();
            // Clearing the events drops every outside subscriber once the control is disposed.
            OnEnterPressed = null;
            OnChange = null;
            base.DisposeSelf();
        }
    }
}
