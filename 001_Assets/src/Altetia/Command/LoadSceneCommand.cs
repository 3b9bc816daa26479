/*
 * Starts an async scene load and polls it on each UpdateUtil frame until it reports done. The
 * handler unsubscribes before it notifies.
 */
using System;
using Altetia.Core;
using Altetia.Events;
using Altetia.Util;
using UnityEngine;

namespace Altetia.Command
{
	/**
	 * Loads a scene in the background and completes once it is loaded.
	 **/
	public class LoadSceneCommand : KAbstractDisposable, ICommand
	{
		private string m_SceneName;
		private AsyncOperation m_SceneLoad;

		public LoadSceneCommand(string _sceneName)
		{
			CurrentState = CommandState.Idle;
			m_SceneName = _sceneName;
		}

		#region ICommand

		public event EventHandler OnComplete;

		public CommandState CurrentState { get; private set; }

		public void Start()
		{
			// Only a load that is still running is ignored; calling Start after completion loads
			// the scene again.
			if (CurrentState == CommandState.Running)
			{
				return;
			}
			CurrentState = CommandState.Running;
			m_SceneLoad = Application.LoadLevelAsync(m_SceneName);
			UpdateUtil.OnUpdate += HandleOnUpdate;
		}

		#endregion

		private void HandleOnUpdate(object _sender, UpdateEventArgs _e)
		{
			if (m_SceneLoad.isDone)
			{
				UpdateUtil.OnUpdate -= HandleOnUpdate;
				CurrentState = CommandState.Complete;
				EventUtil.NotifyEvent(OnComplete, this);
			}
		}

		protected override void DisposeSelf()
		{
			// Unsubscribes in case the command is disposed mid-load, so the frame event stops
			// calling it.
			UpdateUtil.OnUpdate -= HandleOnUpdate;
			OnComplete = null;
			base.DisposeSelf();
		}
	}
}
