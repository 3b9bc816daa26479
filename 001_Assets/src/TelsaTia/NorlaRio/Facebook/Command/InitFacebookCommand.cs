using System;
using Altetia.Command;
using Altetia.Core;

namespace TelsaTia.NorlaRio.Facebook.Command
{
	/**
	 * The preload's Facebook step. Facebook is not available on this platform
	 * (see PostImageToFacebookCommand), so it completes at once.
	 **/
	public class InitFacebookCommand : KAbstractDisposable, ICommand
	{
		public event EventHandler OnComplete;

		public CommandState CurrentState { get; private set; }

		public void Start()
		{
			CurrentState = CommandState.Complete;
			EventUtil.NotifyEvent(OnComplete, this);
		}

		protected override void DisposeSelf()
		{
			OnComplete = null;
			base.DisposeSelf();
		}
	}
}
