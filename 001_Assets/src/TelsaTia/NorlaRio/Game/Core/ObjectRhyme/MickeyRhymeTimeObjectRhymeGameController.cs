/*
 * On a get-word click, this picks the target object, hides the button and speaks the word; the
 * base handler is not run. On the first play only, it also schedules the first-target help
 * narration half a second after the word's first audio clip. For example, a 1.2 s clip puts the
 * help at 1.7 s. The call handle is kept in m_DelayedCalls.
 */
using System;
using Altetia.Events;
using Altetia.Util;
using TelsaTia.NorlaRio.Game.Core.UI.Views;
using System.Collections.Generic;

namespace TelsaTia.NorlaRio.Game.Core.ObjectRhyme
{
    public class MickeyRhymeTimeObjectRhymeGameController : ObjectRhymeGameController
    {
        public MickeyRhymeTimeObjectRhymeGameController(ObjectRhymeView _view, Simple3DButton _getWordButton, List<ObjectRhymeGroup> _objectRhymeGroups, RhymingPairLibrary _data, ObjectRhymeAudioController _audioController)
            : base(_view, _getWordButton, _objectRhymeGroups, _data, _audioController)
        {
        }
        protected override void HandleGetWordButtonOnClick(object _sender, EventArgs _e)
        {
            GetTargetObject();
            HideGetWordButton();
            SayCurrentWord();
            if (m_FirstPlay)
            {
                m_FirstPlay = false;
                m_DelayedCalls.Add(UpdateUtil.CallLaterSeconds(m_CurrentTargetObject.Data.First.Audio.length + 0.5f, () =>
                {
                    m_AudioController.PlayFirstTargetHelp();
                }));
            }
        }
    }
}
