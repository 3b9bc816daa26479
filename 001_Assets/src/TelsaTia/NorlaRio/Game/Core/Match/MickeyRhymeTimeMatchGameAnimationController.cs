/*
 * Switches between the regular character and a separate success character, and rewards each
 * success with a flower. PlaySuccess shows the success character, rewinds and plays its clip, then
 * schedules EndSuccess for when the clip ends. EndSuccess adds the flower and returns to the idle
 * regular character. If an intro or failure comes first, the pending call is cancelled and the
 * flower is still added, except during disposal.
 */
using Altetia.Util;
using UnityEngine;

namespace TelsaTia.NorlaRio.Game.Core.Match
{
    public class MickeyRhymeTimeMatchGameAnimationController:MatchGameAnimationController
    {
        public CharacterAnimationController SuccessCharacter;

        public FlowerVO[] Flowers;

        public MickeyRhymeTimeFlowerBasket Basket;

        /// <summary>
        /// Handle of the pending EndSuccess call; 0 means no call is scheduled.
        /// </summary>
        uint m_SuccessAnimCallbackID = 0;

        protected override void DisposeSelf()
        {
            ClearSuccessAnimCallbackID(true);
            base.DisposeSelf();
        }

        public override void PlayIntro()
        {
            ClearSuccessAnimCallbackID();
            SetCharacter(CharacterAnimationController);
            base.PlayIntro();
        }

        public override void PlayFailed()
        {
            ClearSuccessAnimCallbackID();
            SetCharacter(CharacterAnimationController);
            base.PlayFailed();
        }

        public override void PlaySuccess()
        {
            ClearSuccessAnimCallbackID();
            SetCharacter(SuccessCharacter);
            // Rewinding to time 0 makes the clip play from its beginning on every success.
            SuccessCharacter.SetAnimationTime(SuccessCharacter.GetCurrentSuccessAnimationClip(), 0);
            SuccessCharacter.PlaySuccess();

            m_SuccessAnimCallbackID = UpdateUtil.CallLaterSeconds(SuccessCharacter.GetCurrentSuccessAnimationLength(), EndSuccess);
        }

        void EndSuccess()
        {
            m_SuccessAnimCallbackID = 0;
            AddFlowerToBasket();
            SetCharacter(CharacterAnimationController);
            CharacterAnimationController.PlayIdle();
        }

        void ClearSuccessAnimCallbackID(bool skipFlowerAdd = false)
        {
            if (m_SuccessAnimCallbackID == 0)
                return;
            UpdateUtil.CancelCall(m_SuccessAnimCallbackID);
            m_SuccessAnimCallbackID = 0;

            if (!skipFlowerAdd)
                AddFlowerToBasket();
        }

        void SetCharacter(CharacterAnimationController character)
        {
            // Only the passed controller stays active; passing any other controller deactivates
            // both.
            CharacterAnimationController.gameObject.SetActive(character == CharacterAnimationController);
            SuccessCharacter.gameObject.SetActive(character == SuccessCharacter);
            
        }

        void AddFlowerToBasket()
        {
            FlowerVO _flower = null;
            AnimationClip _clip = SuccessCharacter.GetCurrentSuccessAnimationClip();
            // Picks the first flower whose Key clip has the same name as the current success clip;
            // if none matches, nothing is added.
            foreach (FlowerVO f in Flowers)
            {
                if (f.Key.name == _clip.name)
                {
                    _flower = f;
                    break;
                }
            }
            if (_flower == null)
                return;

            Basket.AddFlower(_flower.Template);
        }
    }

    [System.Serializable]
    public class FlowerVO
    {
        public AnimationClip Key;
        public GameObject Template;
    }
}
