/*
 * Match game for the birthday book. It loads six gift prefabs, the rhyming pair data and an audio
 * library. After loading, it puts a randomly chosen gift under each match button. Its audio
 * controller mixes clips from this game's library with success and fail narration from a shared
 * common library. The game logic runs in an OlafRhymingBdayMatchGameController built from the
 * view, the pairs, the buttons' matchable objects and the audio controller.
 */
using Altetia.UI;
using TelsaTia.NorlaRio.Data.Content;
using TelsaTia.NorlaRio.Game.Core.Match;
using System.Collections.Generic;
using UnityEngine;

namespace TelsaTia.NorlaRio.Game.OlafRhymingBday
{
    public class OlafRhymingBdayMatchGame : MatchGame<OlafRhymingBdayMatchView>
    {
        #region Inspector Variables

        /// <summary>
        /// Scene buttons; each one gets a gift model and supplies one MatchableObject.
        /// </summary>
        [SerializeField] List<MatchButton3D> m_MatchButtons;

        #endregion

        #region Private Variables

        List<GameObject> m_GiftPrefabs;
        /// <summary>
        /// Pool of gifts not yet drawn. It is null until the first draw and is refilled from
        /// m_GiftPrefabs whenever it runs empty.
        /// </summary>
        List<GameObject> m_AvailableGiftPrefabs;

        #endregion

        #region Properties

        /// <summary>
        /// These names are the ones later looked up by name on AssetLoader in InternalLoadComplete,
        /// GetRhymingPairs and InitAudioController.
        /// </summary>
        protected override List<string> RequiredAssets
        {
            get
            {
                var assets = new List<string>() {
                    "Gift_0.prefab",
                    "Gift_1.prefab",
                    "Gift_2.prefab",
                    "Gift_3.prefab",
                    "Gift_4.prefab",
                    "Gift_5.prefab",
                    "OlafBdayMatchRhymingPairAssets.prefab",
                    "OlafBdayMatchAudioLibrary.prefab"
                };
                return assets;
            }
        }

        protected override List<MatchableObject> MatchableObjects
        {
            get
            {
                // ConvertAll builds a new list on each access, in button order.
                return m_MatchButtons.ConvertAll(p => p.MatchableObject);
            }
        }

        #endregion

        protected override UILoader<OlafRhymingBdayMatchView> ShowGameHUDView()
        {
            return AppContent.Instance.UI_MANAGER.Show<OlafRhymingBdayMatchView>("ViewGameOlafBdayMatch.prefab");
        }

        protected override RhymingPairLibrary GetRhymingPairs()
        {
            return AssetLoader.GetAssetComponent<RhymingPairLibrary>("OlafBdayMatchRhymingPairAssets.prefab");
        }

        protected override void InternalLoadComplete(Altetia.AssetManagement.AssetLoader _assetLoader)
        {
            base.InternalLoadComplete(_assetLoader);

            m_GiftPrefabs = new List<GameObject>
            {
                AssetLoader.GetAsset<GameObject>("Gift_0.prefab"),
                AssetLoader.GetAsset<GameObject>("Gift_1.prefab"),
                AssetLoader.GetAsset<GameObject>("Gift_2.prefab"),
                AssetLoader.GetAsset<GameObject>("Gift_3.prefab"),
                AssetLoader.GetAsset<GameObject>("Gift_4.prefab"),
                AssetLoader.GetAsset<GameObject>("Gift_5.prefab")
            };
            // Resetting the pool makes the first draw start from the full set of six.
            m_AvailableGiftPrefabs = null;

            ShowGifts();
        }

        void ShowGifts()
        {
            foreach (var matchButton in m_MatchButtons)
            {
                var giftPrefab = GetRandomGift();
                var gift = GameObject.Instantiate(giftPrefab);
                // Setting parent keeps the world position, so localPosition is zeroed afterwards
                // to sit the gift at the button's origin.
                gift.transform.parent = matchButton.transform;
                gift.transform.localPosition = Vector3.zero;
            }
        }

        /// <summary>
        /// Draws without repeats until the pool is exhausted. With four buttons all gifts differ.
        /// With eight, the first six differ, the pool refills, and the last two can repeat earlier
        /// ones. Random.Range with integers excludes the upper bound, so the index stays within
        /// 0..Count-1.
        /// </summary>
        GameObject GetRandomGift()
        {
            if (m_AvailableGiftPrefabs == null || m_AvailableGiftPrefabs.Count == 0)
            {
                m_AvailableGiftPrefabs = new List<GameObject>(m_GiftPrefabs);
            }
            var giftPrefab = m_AvailableGiftPrefabs[Random.Range(0, m_AvailableGiftPrefabs.Count)];
            m_AvailableGiftPrefabs.Remove(giftPrefab);
            return giftPrefab;
        }

        protected override void InitAudioController()
        {
            // Shared success and fail narration comes from a common library obtained through
            // AssetManager, which is not in RequiredAssets. Intro, music and effects come from
            // this game's library.
            var commonLibrary = Altetia.AssetManagement.AssetManager.Instance.GetNewAssetComponent<Core.GameAudioLibrary>("OlafBdayCommonAudioLibrary.prefab");
            var gameLibrary = AssetLoader.GetAssetComponent<Core.GameAudioLibrary>("OlafBdayMatchAudioLibrary.prefab");

            m_AudioController = new Core.Match.MatchAudioController(gameLibrary.NarratorIntroClips);
            m_AudioController.BackgroundMusicClips = gameLibrary.BackgroundMusicClips;
            m_AudioController.NarratorSuccessClips = commonLibrary.NarratorSuccessClips;
            m_AudioController.NarratorFailClips = commonLibrary.NarratorFailClips;
            m_AudioController.SoundEffectClips = gameLibrary.SoundEffectClips;
            
            // Both libraries are disposed once their clips are assigned.
            gameLibrary.Dispose();
            commonLibrary.Dispose();
        }

        protected override MatchGameController InitGameController()
        {
            return new OlafRhymingBdayMatchGameController(m_GameView, m_RhymingPairs, MatchableObjects, m_AudioController);
        }
    }
}
