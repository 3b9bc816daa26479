/*
 * Copies one image asset from an asset library into the device photo gallery through
 * EtceteraAndroid. Start loads the library; on success the image bytes are written to a temporary
 * file, and that path is handed to the gallery save. OnComplete then fires once with WasSuccessful
 * set. An exception while fetching, writing or saving triggers a single retry with
 * FallbackAssetKey. A plain false from the gallery, or a library load failure, fails directly. The
 * temporary file is deleted on completion and again on dispose.
 */
using Altetia.AssetManagement;
using Altetia.Command;
using Altetia.Core;
using Altetia.Util;
using System;
using System.IO;
using UnityEngine;

namespace TelsaTia.NorlaRio.Sample.Command
{
    public class SaveImageToAlbumCommand : KAbstractDisposable, ICommand
    {
        public enum ImageAssetType
        {
            Bytes,
            Image
        }

        /// <summary>
        /// EncodeToJPG takes a quality from 1 to 100, so this is maximum quality.
        /// </summary>
        private const int JPG_QUALITY = 100;
        /// <summary>
        /// This is computed once, at type initialization, under Unity's temporary cache folder.
        /// </summary>
        private static readonly string TMP_IMG_PATH = Application.temporaryCachePath + "/SaveImageToAlbum";


        public event EventHandler OnComplete;

        public CommandState CurrentState { get; private set; }
        public bool WasSuccessful { get; private set; }
        public String LibraryPath { get; private set; }
        public String ImageAssetKey { get; private set; }
        public ImageAssetType AssetType { get; private set; }
        public String FallbackAssetKey { get; private set; }

        private AssetLibraryLoader m_Loader;
        //Indicates that the request asset could not be saved due to forced low resolution etc
        //In this case, low res image is saved instead.
        private bool m_IsUsingFallbackImage;


        public SaveImageToAlbumCommand(string libraryPath, string imageAssetKey, ImageAssetType assetType, string fallbackAssetKey = null)
        {
            CurrentState = CommandState.Idle;
            LibraryPath = libraryPath;
            ImageAssetKey = imageAssetKey;
            AssetType = assetType;
            FallbackAssetKey = fallbackAssetKey;
            m_IsUsingFallbackImage = false;
        }

        /// <summary>
        /// Handlers are detached before the loader is unloaded, so no load callback reaches a
        /// disposed command.
        /// </summary>
        protected override void DisposeSelf()
        {
            OnComplete = null;

            endLoadBundle();
            disposeLoadedBundle();
            deleteTempImage();

            base.DisposeSelf();
        }

        private void disposeLoadedBundle()
        {
            if (m_Loader != null)
            {
                m_Loader.Unload(false);
            }

            Janitor.SafeDispose(m_Loader);
            m_Loader = null;
        }

        public void Start()
        {
            // Start only acts from Idle, so each instance runs at most once.
            if (CurrentState != CommandState.Idle)
                return;

            CurrentState = CommandState.Running;
            Debug.Log("Saving Image to album: " + ImageAssetKey);

            loadBundle();
        }

        private void loadBundle()
        {
            m_Loader = AssetManager.Instance.LoadLibrary(LibraryPath, true);
            m_Loader.OnLoadFailure += HandleLibraryOnLoadFailure;
            m_Loader.OnLoadSuccess += HandleLibraryOnLoadSuccess;
        }

        private void endLoadBundle()
        {
            if (m_Loader == null)
                return;

            m_Loader.OnLoadFailure -= HandleLibraryOnLoadFailure;
            m_Loader.OnLoadSuccess -= HandleLibraryOnLoadSuccess;
        }

        private void HandleLibraryOnLoadFailure(object sender, AssetLibraryLoaderEventArgs e)
        {
            Debug.Log("Library Load Failed");

            endLoadBundle();

            CompleteFailure();
        }

        private void HandleLibraryOnLoadSuccess(object sender, AssetLibraryLoaderEventArgs e)
        {
            // Handlers are removed first, so the loader cannot call back into a command that has
            // moved on.
            endLoadBundle();

            saveTempImageFromLibrary();
        }

        private String getTempImagePath()
        {
            // The path is built from ImageAssetKey alone, so the fallback reuses the same file.
            // For example, "prints/card01.png" gives TMP_IMG_PATH + "/card01", and the album file
            // name is "card01".
            return TMP_IMG_PATH + "/" + Path.GetFileNameWithoutExtension(ImageAssetKey);

        }

        /// <summary>
        /// Saves an image to temp cache from loaded library and saves it to album
        /// </summary>
        private void saveTempImageFromLibrary()
        {
            byte[] imgBytes;
            string tmpPath = getTempImagePath();

            try
            {
                // Any failure from here through the write, including an unsupported AssetType
                // thrown below, goes to the fallback path.
                imgBytes = getImgBytes();
                FileUtil.CreateDirectoryIfNotExist(TMP_IMG_PATH);
                File.WriteAllBytes(tmpPath, imgBytes);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                tryFallbackImage();
                return;
            }

            saveImageToAlbum();
        }

        private byte[] getImgBytes()
        {
            // After the first failure, this flag switches every fetch to the fallback key.
            String key = m_IsUsingFallbackImage ? FallbackAssetKey : ImageAssetKey;

            switch (AssetType)
            {
                case ImageAssetType.Bytes:
                    // Bytes assets are written unchanged, while Image assets are re-encoded as
                    // JPG.
                    return AssetManager.Instance.GetNewAsset<TextAsset>(key).bytes;
                case ImageAssetType.Image:
                    Texture2D texture = AssetManager.Instance.GetManagedAsset<Texture2D>(key);
                    return texture.EncodeToJPG(JPG_QUALITY);
                default:
                    throw new System.NotSupportedException("Asset type not supported: " + AssetType);
            }
        }

        private void deleteTempImage()
        {
            string tmpPath = getTempImagePath();

            if (!File.Exists(tmpPath))
                return;

            try
            {
                File.Delete(tmpPath);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Try to save Marker out with fallback asset. If not possible just fail.
        /// </summary>
        private void tryFallbackImage()
        {
            // Either condition means no retry is left: the fallback has already failed, or none
            // was given. As a result, at most one retry happens.
            if (m_IsUsingFallbackImage || string.IsNullOrEmpty(FallbackAssetKey))
            {
                Debug.Log("[SaveImageToAlbumCommand] - Either fallback image failed as well or there is no fallback image specified. Completing with failure");
                CompleteFailure();
            }
            else
            {
                Debug.LogWarning("[SaveImageToAlbumCommand] - Trying to use fallback image...");
                // Any partial file from the failed attempt is cleared before retrying.
                deleteTempImage();
                m_IsUsingFallbackImage = true;
                saveTempImageFromLibrary();
            }
        }

        private void saveImageToAlbum()
        {
            Debug.Log("Saving image as: " + Path.GetFileName(getTempImagePath()));

            bool success;

            // Exceptions from the gallery call are handled like a failed write and retried with
            // the fallback.
            try
            {
                success = EtceteraAndroid.saveImageToGallery(getTempImagePath(),
                          Path.GetFileName(getTempImagePath()));
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                Debug.LogWarning("[SaveImageToAlbumCommand] - Caught out of memory exception.");
                tryFallbackImage();
                return;
            }

            // A false result fails without trying the fallback; only exceptions lead there.
            if (success)
                CompleteSuccess();
            else
                CompleteFailure();
        }

        private void CompleteSuccess()
        {
            Debug.Log("Saving Image successful: " + ImageAssetKey);
            WasSuccessful = true;
            complete();
        }

        private void CompleteFailure()
        {
            Debug.Log("Saving Image failed: " + ImageAssetKey);
            WasSuccessful = false;
            complete();
        }

        private void complete()
        {
            // The file is deleted before listeners are notified, so they see it already gone.
            deleteTempImage();
            CurrentState = CommandState.Complete;
            EventUtil.NotifyEvent(OnComplete, this);
        }
    }
}
