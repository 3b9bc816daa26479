/*
 * HUD view that shows the current target word as text on a background, and raises
 * OnClickCurrentWord when its word button is clicked. Setting CurrentWord fills the text, shows
 * the background and plays a bounce; setting it to null empties the text and hides the background.
 */
using TelsaTia.NorlaRio.UI.Views;
using TMPro;
using Altetia.UI;
using UnityEngine;
using UnityEngine.UI;
using Altetia.Events;
using DG.Tweening;

namespace TelsaTia.NorlaRio.Game.Core.UI.Views
{
	[UILayer("GAME_HUD")]
	public abstract class WordRhymeView : AbstractKUGui
	{
		public event System.EventHandler OnClickCurrentWord;

		[SerializeField]
		private TextMeshProUGUI m_Text;

		[SerializeField]
		private Image m_Background;

		[SerializeField]
		private Button m_WordButton;

		private AudioWord m_Word;


		public AudioWord CurrentWord
		{
			get
			{
				return m_Word;
			}
			set
			{
				m_Word = value;

				if (m_Word != null)
				{
					m_Background.gameObject.SetActive(true);
					m_Text.text = m_Word.Text;
					RemindUser();
				}
				else
				{
					m_Text.text = string.Empty;
					m_Background.gameObject.SetActive(false);
				}
			}
		}

		public override void Awake()
		{
			base.Awake();

			m_Text.text = string.Empty;
			m_WordButton.onClick.AddListener(HandleVisualWordOnClick);
		}

		protected override void DisposeSelf()
		{
			m_Word = null;
			m_Text.transform.DOKill();
			m_WordButton.onClick.RemoveListener(HandleVisualWordOnClick);
			// Dropping all subscribers ensures that none is called after disposal.
			OnClickCurrentWord = null;
			base.DisposeSelf();
		}

		public void RemindUser()
		{
			// Each reminder restarts from 90% scale, so repeated calls replay the elastic bounce
			// back to full size.
			m_Text.transform.localScale = new Vector3(.9f, .9f, .9f);
			m_Text.transform.DOScale(Vector3.one, 1f).SetEase(Ease.OutElastic);
		}

		private void HandleVisualWordOnClick()
		{
			OnClickCurrentWord.NotifyEvent(this);
		}
	}
}
