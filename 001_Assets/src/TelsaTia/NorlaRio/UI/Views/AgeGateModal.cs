/*
 * Age gate modal: the user types an age and presses submit, and an age of 13 or more invokes the
 * caller's callback from AgeGateInitData and closes the modal. A lower age switches to a timeout
 * state, and a static flag records the block, so every later instance opens straight into that
 * state for the rest of the run. Each state is a container GameObject, and setState hides both
 * before showing the one for the new state. Close and submit listeners exist only between
 * PlayInComplete and PlayOut or dispose.
 */
using System;
using UnityEngine;
using TelsaTia.NorlaRio.Data.Content;
using UnityEngine.UI;
using Altetia.UI;

namespace TelsaTia.NorlaRio.UI.Views
{
    [UILayer("MODAL")]
    [UIRequiredLibrary("LibraryShellCommonAssets")]
    public class AgeGateModal : AbstractKUGui
    {

        /// <summary>
        /// Example: an age of 12 is under age, while 13 passes.
        /// </summary>
        private const int MIN_AGE = 13;
        
        #region inspector props
        public Button CloseBtn;
        public GameObject AgeStateContainer;
        public InputField AgeInput;
        public Button SubmitBtn;
        public GameObject TimeoutStateContainer;
        #endregion inspector props


        #region private props
        /// <summary>
        /// Static, so it outlives this instance; nothing in this class sets it back to false.
        /// </summary>
        private static bool IsAgeGateBlocked = false;

        /// <summary>
        /// Starts at None, the enum default, so the first setState call always applies.
        /// </summary>
        private State m_CurrentState;
        #endregion private props


         protected AgeGateInitData m_Data {
            get {
                return m_UIData as AgeGateInitData;
            }
        }



        #region public methods overrides
        public override void Init()
        {
            base.Init();
            State state = IsAgeGateBlocked ? State.TimeoutCountdown : State.AgeInput;
            this.setState(state);
        }

        public override void InitData (object _data)
        {
            base.InitData (_data);
        }

        protected override void DisposeSelf()
        {
            this.removeBtnListeners();
            base.DisposeSelf();
        }
        #endregion public methods overrides


        public override void PlayInComplete()
        {
            base.PlayInComplete();
            this.addBtnListeners();
        }

        public override void PlayOut()
        {
            this.removeBtnListeners();
            base.PlayOut();
        }
        #region private methods
        private void addBtnListeners()
        {
            this.CloseBtn.onClick.AddListener(this.handleCloseBtnOnClick);
            this.SubmitBtn.onClick.AddListener(this.handleSubmitBtnOnClick);
        }

        private void removeBtnListeners()
        {
            this.CloseBtn.onClick.RemoveListener(this.handleCloseBtnOnClick);
            this.SubmitBtn.onClick.RemoveListener(this.handleSubmitBtnOnClick);
        }


        private void handleCloseBtnOnClick()
        {
            this.ClearSelf();
        }

        private void handleSubmitBtnOnClick()
        {
            this.checkAge();
        }


        private void setState(State state)
        {
            // Re-entering the current state is ignored, so the age field is not cleared again.
            if (state == this.m_CurrentState)
                return;
            
            this.clearAllStates();

            this.m_CurrentState = state;

            switch (state)
            {
                case State.AgeInput:
                    // Entering the input state empties the text field.
                    this.AgeInput.text = string.Empty;
                    this.AgeStateContainer.SetActive(true);
                    break;

                case State.TimeoutCountdown:
                    this.TimeoutStateContainer.SetActive(true);
                    break;
            }
        }

        private void clearAllStates ()
        {
            this.AgeStateContainer.SetActive(false);
            this.TimeoutStateContainer.SetActive(false);
        }

        private void checkAge()
        {
            int age;

            // Non-numeric or empty input is ignored and leaves the modal unchanged: "abc" or ""
            // does nothing, while "-1" parses and counts as under age.
            if (!int.TryParse(this.AgeInput.text, out age))
                return;
            
            if (age < MIN_AGE)
            {
                this.handleUserUnderAge();            
            }
            else
            {
                this.handleUserOfAge();
            }

        }

        private void handleUserUnderAge()
        {
            IsAgeGateBlocked = true;
            this.setState(State.TimeoutCountdown);
        }

        private void handleUserOfAge()
        {
            // The callback runs before the modal clears itself.
            this.m_Data.GatePassedCallback();
            this.ClearSelf();
        }


        #endregion private methods



        private enum State
        {
            None,
            AgeInput,
            TimeoutCountdown,
        }

    }


    // =====================================================================================================
    #region Other classes
    public class AgeGateInitData {

        /// <summary>
        /// Invoked once the user submits an age of at least MIN_AGE.
        /// </summary>
        public System.Action GatePassedCallback;

        public AgeGateInitData (System.Action gatePassedCallback){
            this.GatePassedCallback = gatePassedCallback;
        }

    }
    #endregion Other classes

}
