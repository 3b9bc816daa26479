/*
 * Shows a modal naming the unlocked book: InitData puts the book's title into the message, the OK
 * button listens only between play-in and play-out, and a click clears the modal.
 */
using Altetia.UI;
using TelsaTia.NorlaRio.Book.Data;
using TelsaTia.NorlaRio.UI.Views;
using TMPro;
using UnityEngine.UI;

namespace TelsaTia.NorlaRio.Book.UI.Views
{
	/// <summary>
	/// Carries the book that InitData reads; the modal casts its data to this type.
	/// </summary>
	public class UnlockBookConfirmedModalInitData
	{
		public UnlockBookConfirmedModalInitData(BookVO _book)
		{
			Book = _book;
		}

		public BookVO Book { get; private set; }
	}

	/// <summary>
	/// Tells the user which book was unlocked. UnlockBookView starts the book when it has played out.
	/// </summary>
	[UILayer("MODAL")]
	[UIRequiredLibrary("LibraryShellCommonAssets")]
	public class UnlockBookConfirmedModal : AbstractKUGui
	{
		#region Inspector Variables

		public TextMeshProUGUI Message;
		public Button OKBtn;

		#endregion

		#region AbstractUI

		public override void InitData(object _data)
		{
			base.InitData(_data);
			// Replaces the {book name} placeholder in the text the prefab was built with.
			Message.text = Message.text.Replace("{book name}", (_data as UnlockBookConfirmedModalInitData).Book.Title);
		}

		public override void PlayInComplete()
		{
			base.PlayInComplete();
			// Listening from here on keeps a click from clearing the modal while it still plays
			// in.
			OKBtn.onClick.AddListener(HandleOKBtnOnClick);
		}

		public override void PlayOut()
		{
			OKBtn.onClick.RemoveListener(HandleOKBtnOnClick);
			base.PlayOut();
		}

		protected override void DisposeSelf()
		{
			OKBtn.onClick.RemoveListener(HandleOKBtnOnClick);
			base.DisposeSelf();
		}

		#endregion

		private void HandleOKBtnOnClick()
		{
			ClearSelf();
		}
	}
}
