/*
 * A findable object that, after the base clears its current reaction, sets each entry's Target
 * active or inactive as its Activate flag says. This puts the listed objects back into a fixed
 * default state.
 */
using Altetia.Util;
using TelsaTia.NorlaRio.Game.Core.SeekAndFind;
using Altetia.Events;

namespace TelsaTia.NorlaRio.Game.MickeyRhymeTime
{
    public class MickeyRhymeTimeSeekAndFindDefaultStateFindableObject : FindableObject
    {
        public GOActivateState[] DefaultPostReactionState;
        
        protected override void ClearCurrentReaction()
        {
            base.ClearCurrentReaction();
            ApplyDefaultPostReactionState();
        }

        void ApplyDefaultPostReactionState()
        {
            foreach (GOActivateState state in DefaultPostReactionState)
            {
                state.Target.SetActive(state.Activate);
            }
        }
    }
}
