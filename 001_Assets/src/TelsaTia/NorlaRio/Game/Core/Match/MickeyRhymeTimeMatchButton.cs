/*
 * A match-game card button that stays in step with its companion MatchableObject. Clicks are
 * passed to MatchableObject.Select, and states arriving through SetCurrentState show or hide the
 * card image by alpha. SetWord loads the face sprite through AtlasLookup, which the match view
 * assigns in its Awake.
 */
using Altetia.UGUI.AssetManagement;
using TelsaTia.NorlaRio.Game.Core.Match;

namespace TelsaTia.NorlaRio.Game.Core.Match
{
    [UnityEngine.RequireComponent(typeof(MatchableObject))]
    public class MickeyRhymeTimeMatchButton : MatchCard, IMatchable
    {
        MatchableObject m_MatchableObject;
        public MatchableObject MatchableObject
        {
            get { return m_MatchableObject; }
        }
        public SpriteAtlasLookup AtlasLookup
        {
            get;
            set;
        }
        public override void Awake()
        {
            base.Awake();
            m_MatchableObject = GetComponent<MatchableObject>();
            // RequireComponent guarantees the MatchableObject is present, so GetComponent finds it
            // here.
            m_MatchableObject.Init(this);
        }

        protected override void DisposeSelf()
        {
            base.DisposeSelf();
        }

        public void SetEnabled(bool _enabled)
        {
            Enabled = _enabled;
        }

        public void SetCurrentState(MatchableObjectState _currentState)
        {
            // Flipped and matched cards show the image fully, both unflipped states hide it, and
            // any other state leaves alpha unchanged.
            switch (_currentState)
            {
                case MatchableObjectState.Matched:
                    SetAlpha(1);
                    break;
                case MatchableObjectState.Flipped:
                    SetAlpha(1);
                    break;
                case MatchableObjectState.Unflipped:
                case MatchableObjectState.UnflippedLocked:
                    SetAlpha(0);
                    break;
            }
        }

        void SetAlpha(float _alpha)
        {
            // Color is a struct, so it is copied, edited and written back for the change to take
            // effect.
            UnityEngine.Color _color = m_Image.color;
            _color.a = _alpha;
            m_Image.color = _color;
        }

        public void SetWord(AudioVisualWord _word)
        {
            // The card starts hidden, so a new word stays invisible until the card is flipped.
            SetAlpha(0);
            Image = AtlasLookup.GetSpriteByName(_word.Key);
        }

        protected override void HandleOnButtonClick()
        {
            base.HandleOnButtonClick();
            m_MatchableObject.Select();
        }
    }
}
