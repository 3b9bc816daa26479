/*
 * Writes a texture as JPEG into the temporary cache, then calls postToTwitter, which throws
 * NotSupportedException. When the write fails, posting is skipped and Start marks the command
 * Complete and raises OnComplete; when it succeeds, the exception leaves Start before that point.
 */
namespace Altetia.SimpleShare.Command {
    using Altetia.Core;
    using Altetia.Command;
    using UnityEngine;

    using System;
    using System.IO;

    public class PostImageToTwitterCommand : KAbstractDisposable, ICommand {
        /// <summary>
        /// Fires off once the command is complete
        /// </summary>
        public event EventHandler OnComplete;
        public CommandState CurrentState {get; private set;}

        private Texture2D m_Img;
        private string m_PostLink;
        /// <summary>
        /// Fixed file name, overwritten by each run.
        /// </summary>
        private static readonly string TEMP_CACHE = Application.temporaryCachePath + "/tmpTwitterShare.jpg";

        public PostImageToTwitterCommand(Texture2D img, string postLink) {
            CurrentState = CommandState.Idle;

            m_Img = img;
            m_PostLink = postLink;
        }
        /// <summary>
        /// Clears OnComplete subscribers so they are not held after disposal, then runs the base
        /// dispose.
        /// </summary>
        protected override void DisposeSelf() {
            OnComplete = null;
            base.DisposeSelf();
        }

        public void Start() {
            CurrentState = CommandState.Running;
            if (encodeAndCache()) {
                postToTwitter();
            }
            complete();
        }


        private bool encodeAndCache() {
            try {
                File.WriteAllBytes(TEMP_CACHE, m_Img.EncodeToJPG());
            } catch (Exception ex) {
                Debug.LogError("Cache Image Failed");
                Debug.LogException(ex);
                
                return false;
            }

            return true;
        }


        private void postToTwitter() {
            throw new NotSupportedException("Posting to Twitter not supported on this platform!");
        }


        private void complete() {
            CurrentState = CommandState.Complete;
            EventUtil.NotifyEvent(OnComplete, this);
        }
    }
}
