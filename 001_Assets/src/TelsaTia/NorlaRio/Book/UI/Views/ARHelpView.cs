/*
 * Shows AR help instructions in a modal view. Init subscribes every close button. InitData writes
 * the instruction text taken from an ARHelpViewInitData. Any close click unsubscribes the buttons
 * and clears the view. ARHelpViewInitData just carries the help VO into InitData.
 */
using Altetia.UI;
using TelsaTia.NorlaRio.Game;
using TelsaTia.NorlaRio.UI.Views;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TelsaTia.NorlaRio.Book.UI.Views
{
    [UIRequiredLibrary("LibraryARHelpViewAssets")]
    [UILayer("MODAL")]
    public class ARHelpView : AbstractKUGui
    {
        # region Inspector Variables

        [SerializeField] List<Button> m_CloseButtons;
        [SerializeField] TMPro.TextMeshProUGUI m_InstructionsTxt;

        #endregion

        #region Life Cycle

        public override void Init()
        {
            base.Init();
            AddListeners();
        }

        public override void InitData(object _data)
        {
            base.InitData(_data);
            // The 'as' cast gives null for any other data type, and the next line then throws, so
            // callers must pass an ARHelpViewInitData with a non-null HelpVO.
            var initData = _data as ARHelpViewInitData;
            m_InstructionsTxt.text = initData.HelpVO.Instructions;
        }

        protected override void DisposeSelf()
        {
            RemoveListeners();
            base.DisposeSelf();
        }
        
        #endregion

        #region Listeners

        void HandleCloseBtnOnClick()
        {
            // Listeners are removed before ClearSelf so further clicks during teardown don't run
            // this again. DisposeSelf removing them a second time does nothing.
            RemoveListeners();
            ClearSelf();
        }

        void AddListeners()
        {
            foreach(Button closeButton in m_CloseButtons)
            {
                closeButton.onClick.AddListener(HandleCloseBtnOnClick);
            }
        }

        void RemoveListeners()
        {
            foreach(Button closeButton in m_CloseButtons)
            {
                closeButton.onClick.RemoveListener(HandleCloseBtnOnClick);
            }
        }

        #endregion
    }

    public class ARHelpViewInitData
    {
        public ARHelpVO HelpVO;

        public ARHelpViewInitData(ARHelpVO helpVO)
        {
            HelpVO = helpVO;
        }
    }
}
