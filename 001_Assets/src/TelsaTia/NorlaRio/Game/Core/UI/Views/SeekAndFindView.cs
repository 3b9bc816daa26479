/*
 * Abstract HUD view on the GAME_HUD layer. It exposes the inspector-set read-along text control
 * and highlight colour that SeekAndFindGameController shows, hides and uses to recolour text.
 */
using UnityEngine;
using Altetia.UI;
using TelsaTia.NorlaRio.Data.Content;
using TelsaTia.NorlaRio.UI.Views;
using TelsaTia.NorlaRio.ReadAlong.UI;

namespace TelsaTia.NorlaRio.Game.Core.UI.Views
{
    [UILayer("GAME_HUD")]
	public abstract class SeekAndFindView : AbstractKUGui
	{
        [SerializeField] private ReadAlongTextControl m_ReadAlongTextControl;
		[SerializeField] private Color m_HighlightColor;

		public ReadAlongTextControl ReadAlongTextControl { get { return m_ReadAlongTextControl; } }
		public Color HighlightColor { get { return m_HighlightColor; } }
	}
}
