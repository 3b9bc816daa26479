/*
 * Shares one texture through the Android share sheet. Start encodes it as JPEG into a fixed file
 * in the temporary cache, and if that write succeeds it builds an ACTION_SEND intent pointing at
 * the file and starts it from Unity's current activity. The command runs synchronously, marking
 * itself Complete and raising OnComplete at the end of Start whether or not the write succeeded.
 */
namespace Altetia.SimpleShare.Command {
    using Altetia.Core;
    using Altetia.Command;
    using UnityEngine;

    using System;
    using System.IO;



    public class NativeSharePhoto : KAbstractDisposable, ICommand {
        /// <summary>
        /// Fires off once the command is complete
        /// </summary>
        public event EventHandler OnComplete;

        public CommandState CurrentState {get; private set;}

        private Texture2D m_Img;
        /// <summary>
        /// Same file on every run, so each share overwrites the previous image.
        /// </summary>
        private static readonly string TEMP_CACHE = Application.temporaryCachePath + "/tmpNativeShare.jpg";



        public NativeSharePhoto(Texture2D img) {
            CurrentState = CommandState.Idle;

            m_Img = img;
        }
        protected override void DisposeSelf() {
            OnComplete = null;
            base.DisposeSelf();
        }
        public void Start() {
            CurrentState = CommandState.Running;

            // Sharing is skipped when encoding or writing fails; completion is raised either way.
            if (encodeAndCache()) {
                nativeSharePhoto();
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

		private void nativeSharePhoto()
        {

            nativeShareAndroid();
        }
        private void complete() {
            CurrentState = CommandState.Complete;
            EventUtil.NotifyEvent(OnComplete, this);
        }

		#region NativeShare


		/// <summary>
		/// The file is attached as EXTRA_STREAM through a file Uri only if it exists at call time;
		/// otherwise the intent goes out with the image type and no attachment.
		/// </summary>
		private void nativeShareAndroid()
        {
			AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");

			AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
			intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
			intentObject.Call<AndroidJavaObject>("setType", "image/*");

			// image

			AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
			AndroidJavaClass fileClass = new AndroidJavaClass("java.io.File");
			AndroidJavaObject fileObject = new AndroidJavaObject("java.io.File", TEMP_CACHE);

			AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("fromFile", fileObject);

			bool bDoesImageExist = fileObject.Call<bool>("exists");
			Debug.Log("File exist : " + bDoesImageExist);

			if (bDoesImageExist)
			{
				intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<AndroidJavaObject>("EXTRA_STREAM"), uriObject);
			}



			AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
			activity.Call("startActivity", intentObject);
        }
		#endregion
	}
}
