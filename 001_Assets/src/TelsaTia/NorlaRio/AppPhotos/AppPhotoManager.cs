/*
 * Keeps the photos the app has taken on disk, under the persistent data path. Each photo is stored
 * as an image file and a thumbnail file, and a JSON manifest keyed by photo id lists them all. The
 * constructor creates the folder, loads or recreates the manifest and prepares a temp PNG used
 * when exporting. AddPhoto and DeletePhotos change the in-memory manifest and the files together,
 * undo earlier steps when a later one fails, and report the outcome through events.
 * CopyPhotosToDeviceAlbum queues one CopyPhotoToAlbumCommand per photo, counts their failures and
 * raises a single success or failure event when the sequence ends.
 */
using UnityEngine;
using System;
using System.IO;
using Altetia.Data;
using Altetia.Util;
using Altetia.Core;
using System.Collections.Generic;
using Altetia.Command;
using TelsaTia.NorlaRio.AppPhotos.Data;
using TelsaTia.NorlaRio.AppPhotos.Command;
using TelsaTia.NorlaRio.AppPhotos.Events;

namespace TelsaTia.NorlaRio.AppPhotos
{
    public class AppPhotoManager : KAbstractDisposable
    {
        /// <summary>
        /// Outcome of a disk write; SaveAppPhotoManifest and DeletePhotos also use it, not only
        /// AddPhoto.
        /// </summary>
        public enum AddPhotoResult
        {
            Success,
            AlreadyExists,
            NotEnoughSpace,
            Failure
        }

        public event EventHandler<AppPhotoEventArgs> OnPhotosAddSuccess;
        public event EventHandler<AppPhotoEventArgs> OnPhotosAddFailure;
        public event EventHandler<AppPhotoEventArgs> OnPhotosDeleteSuccess;
        public event EventHandler<AppPhotoEventArgs> OnPhotosDeleteFailure;
        public event EventHandler                    OnPhotosSaveToDeviceSuccess;
        public event EventHandler                    OnPhotosSaveToDeviceFailure;

        /// <summary>
        /// Set when a write fails with a disk-full error code; cleared after a successful add or
        /// delete.
        /// </summary>
        public bool IsDiskFull { get; private set; }

        public bool IsPhotosFull
        {
            // True once the manifest holds m_MaxPhotos entries or more, which is 40 by default.
            get { return (m_AppPhotoManifest.Photos.Count >= m_MaxPhotos); }
        }

        /// <summary>
        /// Compared in GetResultFromException with the low 16 bits of an exception's HRESULT; a
        /// match on any of the three maps the failure to NotEnoughSpace.
        /// </summary>
        private const int ERROR_HANDLE_DISK_FULL = 0x27;
        private const int ERROR_DISK_FULL = 0x70;
        private const int ENOSPC = 0x1C;

        private AppPhotoManifestVO m_AppPhotoManifest;
        private string m_AppPhotoDirectory;
        private string m_AppPhotoManifestPath;
        /// <summary>
        /// The single PNG file shared by every export. It is set in CreateTempImageBuffer, so it
        /// stays null if the constructor returns early.
        /// </summary>
        private string m_TempImagePath;
        private int m_MaxPhotos = 40;

        private Coroutine m_CurrentProcessCoroutine;

        private SequentialCommand m_CopyPhotosSequence;
        /// <summary>
        /// Counts the commands in the current copy sequence that finished with DidSucceed false; it
        /// is reset each time a sequence starts.
        /// </summary>
        private uint              m_FailedCount;
        /// <summary>
        /// Lets only one copy sequence run at a time; it is cleared only in
        /// HandleCopyPhotosSequenceOnComplete.
        /// </summary>
        private bool              m_IsBusy;

        public AppPhotoManager()
        {
            m_AppPhotoDirectory         = string.Format("{0}/AppPhotos", Application.persistentDataPath);
            m_AppPhotoManifestPath      = string.Format("{0}/AppPhotoManifest.txt", m_AppPhotoDirectory);

            IsDiskFull = false;

            CreateAppPhotoDirectory();

            // If no manifest can be loaded or written, construction stops here and the temp image
            // buffer is never created.
            if (!LoadAppPhotoManifest())
            {
                return;
            }

            CreateTempImageBuffer();
        }

        protected override void DisposeSelf()
        {
            // Clearing the events releases every subscriber reference this manager holds.
            this.OnPhotosAddSuccess   = null;
            this.OnPhotosAddFailure   = null;
            this.OnPhotosDeleteSuccess = null;
            this.OnPhotosDeleteFailure = null;
            OnPhotosSaveToDeviceSuccess = null;
            OnPhotosSaveToDeviceFailure = null;

            if (m_CurrentProcessCoroutine != null)
            {
                CoroutineUtil.StopCoroutineFunction(m_CurrentProcessCoroutine);
                m_CurrentProcessCoroutine = null;
            }

            Janitor.SafeDispose(m_AppPhotoManifest);
            Janitor.SafeDispose(m_CopyPhotosSequence);

            base.DisposeSelf();
        }

        public AddPhotoResult AddPhoto(Texture2D _photo, Texture2D _thumb)
        {
            // The id is the creation time to the millisecond. Two adds within the same millisecond
            // therefore collide, and the second returns AlreadyExists. The same string also names
            // the files "image_<id>" and "thumb_<id>".
            DateTime dateCreated = DateTime.Now;
            string suffix = dateCreated.ToString("yyyy.MM.dd.HH.mm.ss.fff");
            string id = suffix;

            if (IsPhotoInManifest(id))
            {
                Log(string.Format("Add AppPhoto Failed. AppPhoto.Id already exists in the manifest: {0}", id));
                EventUtil.NotifyEvent(this.OnPhotosAddFailure, this, new AppPhotoEventArgs());
                return AddPhotoResult.AlreadyExists;
            }

            AppPhotoVO vo = new AppPhotoVO();
            vo.Id = id;
            vo.DateCreated = dateCreated;

            Log(string.Format("Adding AppPhoto: {0}", vo.Id));
            // Image paths are relative names that GetImagePath resolves under the AppPhotos
            // folder; the image is written before the thumbnail.
            vo.Image = CreateImageVO(_photo, "image", suffix);

            AddPhotoResult result = SaveImage(vo.Image.Path, _photo);
            if (result != AddPhotoResult.Success)
            {
                Log("Add AppPhoto Failed.");

                if (result == AddPhotoResult.NotEnoughSpace)
                    IsDiskFull = true;

                EventUtil.NotifyEvent(this.OnPhotosAddFailure, this, new AppPhotoEventArgs());
                return result;
            }

            // If the thumbnail write fails, the image file already written is deleted, so no
            // orphan file is left behind.
            vo.Thumb = CreateImageVO(_thumb, "thumb", suffix);
            result = SaveImage(vo.Thumb.Path, _thumb);
            if (result != AddPhotoResult.Success)
            {
                Log("Add AppPhoto Failed.");

                if (result == AddPhotoResult.NotEnoughSpace)
                    IsDiskFull = true;

                FileUtil.DeleteFileIfExists(GetImagePath(vo.Image.Path));
                EventUtil.NotifyEvent(this.OnPhotosAddFailure, this, new AppPhotoEventArgs());
                return result;
            }

            // The entry goes into memory first because SaveAppPhotoManifest serialises the
            // in-memory manifest. If that save fails, both files and the entry are rolled back.
            AddPhotoToManifest(vo);

            result = SaveAppPhotoManifest();
            if (result != AddPhotoResult.Success)
            {
                Log("Add AppPhoto Failed.");

                if (result == AddPhotoResult.NotEnoughSpace)
                    IsDiskFull = true;

                FileUtil.DeleteFileIfExists(GetImagePath(vo.Image.Path));
                FileUtil.DeleteFileIfExists(GetImagePath(vo.Thumb.Path));
                RemovePhotoFromManifest(vo);

                EventUtil.NotifyEvent(this.OnPhotosAddFailure, this, new AppPhotoEventArgs());
                return result;
            }

            // A fully successful write shows space was available, so the disk-full flag is
            // cleared.
            IsDiskFull = false;
            Log("Add AppPhoto Succesful.");
            EventUtil.NotifyEvent(this.OnPhotosAddSuccess, this, new AppPhotoEventArgs());

            return AddPhotoResult.Success;
        }

        /// <summary>
        /// Wraps one photo in a list. _silenceEvents lets callers such as CopyPhotoToAlbumCommand
        /// delete without raising the delete events.
        /// </summary>
        public void DeletePhoto(AppPhotoVO _photo, bool _silenceEvents = false)
        {
            List<AppPhotoVO> tmpList = new List<AppPhotoVO>();
            tmpList.Add(_photo);
            DeletePhotos(tmpList, _silenceEvents);
        }

        public void DeletePhotos(List<AppPhotoVO> _photos, bool _silenceEvents = false)
        {
            // An empty list counts as a successful delete.
            if (_photos.Count == 0)
            {
                if (!_silenceEvents) EventUtil.NotifyEvent(this.OnPhotosDeleteSuccess, this, new AppPhotoEventArgs());
                return;
            }

            // Photos not in the manifest are skipped here, but their files are still deleted
            // below.
            for (int index = 0; index < _photos.Count; index++)
            {
                if (IsPhotoInManifest(_photos[index]))
                {
                    RemovePhotoFromManifest(_photos[index]);
                }
            }

            // The manifest is saved before any file is touched. If the save fails, the entries are
            // put back and every file stays on disk.
            if (SaveAppPhotoManifest() != AddPhotoResult.Success)
            {
                for (int index = 0; index < _photos.Count; index++)
                {
                    AddPhotoToManifest(_photos[index]);
                }

                Log("Delete AppPhoto Failed. Could not save Manifest.");
                if (!_silenceEvents) EventUtil.NotifyEvent(this.OnPhotosDeleteFailure, this, new AppPhotoEventArgs());
                return;
            }

            for (int index = 0; index < _photos.Count; index++)
            {
                FileUtil.DeleteFileIfExists(GetImagePath(_photos[index].Image.Path));
                FileUtil.DeleteFileIfExists(GetImagePath(_photos[index].Thumb.Path));
            }
            IsDiskFull = false;

            if (!_silenceEvents) EventUtil.NotifyEvent(this.OnPhotosDeleteSuccess, this, new AppPhotoEventArgs());
        }

        public void CopyPhotoToDeviceAlbum(AppPhotoVO _photo, bool _isMove)
        {
            List<AppPhotoVO> tmpList = new List<AppPhotoVO>();
            tmpList.Add(_photo);
            CopyPhotosToDeviceAlbum(tmpList, _isMove);
        }

        /// <summary>
        /// An empty list reports success at once. A call made while a sequence is running reports
        /// failure and leaves the running sequence alone.
        /// </summary>
        public void CopyPhotosToDeviceAlbum(List<AppPhotoVO> _photos, bool _isMove)
        {
            if (_photos.Count == 0)
            {
                EventUtil.NotifyEvent(OnPhotosSaveToDeviceSuccess, this);
                return;
            }

            if (m_IsBusy)
            {
                EventUtil.NotifyEvent(OnPhotosSaveToDeviceFailure, this);
                Debug.LogError("AppPhotoManager is busy.");
                return;
            }

            m_IsBusy      = true;
            m_FailedCount = 0;

            // Each command gets the per-command handler before it is queued, so every completion
            // is counted. All the commands share m_TempImagePath.
            Queue<ICommand> queue = new Queue<ICommand>();

            for (int index = 0; index < _photos.Count; index++)
            {
                CopyPhotoToAlbumCommand command = new CopyPhotoToAlbumCommand(this, m_TempImagePath, _photos[index], _isMove);
                command.OnComplete += HandleCopyPhotoCommandOnComplete;
                queue.Enqueue(command);
            }

            // The sequence is kept in a field so that DisposeSelf and the completion handler can
            // dispose of it.
            m_CopyPhotosSequence = new SequentialCommand(queue);
            m_CopyPhotosSequence.OnComplete += HandleCopyPhotosSequenceOnComplete;
            m_CopyPhotosSequence.Start();
        }

        /// <summary>
        /// Adds one failure for each command that completes without DidSucceed, then unsubscribes
        /// so the command no longer holds this handler.
        /// </summary>
        void HandleCopyPhotoCommandOnComplete(object _sender, EventArgs _e)
        {
            var command = _sender as CopyPhotoToAlbumCommand;
            command.OnComplete -= HandleCopyPhotoCommandOnComplete;
            if (!command.DidSucceed)
            {
                this.m_FailedCount++;
            }
        }

        /// <summary>
        /// Any failure, for example 1 of 3 photos, turns the whole batch into one
        /// OnPhotosSaveToDeviceFailure. The sequence is then disposed and the busy flag cleared, so
        /// a new batch can start.
        /// </summary>
        void HandleCopyPhotosSequenceOnComplete(object _sender, EventArgs _e)
        {
            var sequence = _sender as SequentialCommand;
            sequence.OnComplete -= HandleCopyPhotosSequenceOnComplete;

            if (m_FailedCount == 0)
                EventUtil.NotifyEvent(OnPhotosSaveToDeviceSuccess, this);
            else
                EventUtil.NotifyEvent(OnPhotosSaveToDeviceFailure, this);

            m_CopyPhotosSequence.Dispose();
            m_CopyPhotosSequence = null;
            m_IsBusy             = false;
        }

        #region Load/Save AppPhoto Manifest Methods

        /// <summary>
        /// The constructor ignores this return value; only the folder's existence matters to it.
        /// </summary>
        private bool CreateAppPhotoDirectory()
        {
            Log(string.Format("Creating AppPhoto Directory at: {0}", m_AppPhotoDirectory));
            if (FileUtil.CreateDirectoryIfNotExist(m_AppPhotoDirectory))
            {
                Log("AppPhoto Directory already exists.");
                return false;
                
            }

            Log("Create AppPhoto Directory Successfull.");
            return true;
        }

        /// <summary>
        /// A fresh manifest object is made before reading. A missing file or a failed parse falls
        /// through to CreateAppPhotoManifest, which replaces the contents with an empty dictionary
        /// and overwrites the file. The method returns false only if that write fails.
        /// </summary>
        private bool LoadAppPhotoManifest()
        {
            Log(string.Format("Loading AppPhotoManifest from: {0}", m_AppPhotoManifestPath));
            m_AppPhotoManifest = new AppPhotoManifestVO();

            if (!File.Exists(m_AppPhotoManifestPath))
            {
                Log("No manifest file found.");
                return CreateAppPhotoManifest();
            }

            try
            {
                string jsonString = File.ReadAllText(m_AppPhotoManifestPath);
                m_AppPhotoManifest.Serialization.DeserializeFromJSONString(jsonString);

                Log(string.Format("Load AppPhotoManifest Successfull. Photo Count: {0}", m_AppPhotoManifest.Photos.Count));
                return true;
            }
            catch (Exception e)
            {
                LogError(string.Format("Load AppPhotoManifest Failed. Exception: {0}", e.ToString()));
                return CreateAppPhotoManifest();
            }
        }

        private bool CreateAppPhotoManifest()
        {
            Log("Creating new AppPhotoManifest.");
            // AppPhotoManifestVO's constructor does not create Photos, so this assignment is what
            // makes the manifest usable when no file was loaded.
            m_AppPhotoManifest.Photos = new Dictionary<string, AppPhotoVO>();
            AddPhotoResult result = SaveAppPhotoManifest();
            if (result != AddPhotoResult.Success)
            {
                return false;
            }
            return true;
        }

        private void CreateTempImageBuffer()
        {
            // The temp file persists between runs, and an existing one is kept as it is.
            m_TempImagePath     = string.Format("{0}/{1}", m_AppPhotoDirectory, "temp.png");
            
            if (File.Exists(m_TempImagePath)) return;

            // The width scales the screen's aspect ratio to a height of 1080 pixels using integer
            // division. For example, a 1280x720 screen gives 1280*1080/720 = 1920, so the texture
            // is 1920x1080.
            Texture2D temp = new Texture2D(Screen.width * 1080 / Screen.height, 1080);
            for (int y = 0; y < temp.height; y++)
            {
                for (int x = 0; x < temp.width; x++)
                {
                    temp.SetPixel(x, y, new Color(UnityEngine.Random.Range(0f,1f),UnityEngine.Random.Range(0f,1f),UnityEngine.Random.Range(0f,1f)));
                }
            }

            bool saved = SaveTempImage(temp);
            // The texture is destroyed whether or not the save worked, since only the file is
            // needed.
            UnityEngine.Object.Destroy(temp);
            if (!saved) return;
            Debug.Log("Temp Image Buffer created: " + m_TempImagePath);
        }

        private AddPhotoResult SaveAppPhotoManifest()
        {
            Log(string.Format("Saving AppPhotoManifest to: {0}", m_AppPhotoManifestPath));

            try
            {
                // Serialises the whole in-memory manifest and replaces the file in one write; any
                // exception is mapped through GetResultFromException.
                string tmpString = m_AppPhotoManifest.Serialization.SerializeToJSONString();
                File.WriteAllText(m_AppPhotoManifestPath, tmpString);

                Log("Save AppPhotoManifest Successfull.");
                return AddPhotoResult.Success;
            }
            catch (Exception e)
            {
                LogError(string.Format("Save AppPhotoManifest Failed. Exception: {0}", e.ToString()));
                return GetResultFromException(e);
            }
        }

        private AddPhotoResult SaveImage(string _path, Texture2D _texture)
        {
            Log(string.Format("Saving Image to: {0}", _path));

            // Stores the texture's raw pixel data rather than an encoded image, so LoadImage must
            // rebuild it from the stored Width and Height.
            byte[] tmpBytes = _texture.GetRawTextureData();

            try
            {
                File.WriteAllBytes(GetImagePath(_path), tmpBytes);
                Log("Save Image Successfull.");
                return AddPhotoResult.Success;
            }
            catch (Exception e)
            {
                LogError(string.Format("Save Image Failed. Exception: {0}", e.ToString()));
                return GetResultFromException(e);
            }
        }

        /// <summary>
        /// Encodes to PNG and overwrites m_TempImagePath. It is used both for the initial buffer
        /// and by each CopyPhotoToAlbumCommand before that command hands the file to the gallery.
        /// </summary>
        public bool SaveTempImage(Texture2D _texture)
        {
            byte[] tmpBytes = _texture.EncodeToPNG();

            try
            {
                File.WriteAllBytes(m_TempImagePath, tmpBytes);
                Log("Save Temp Image Successfull.");
                return true;
            }
            catch (Exception e)
            {
                LogError(string.Format("Save Temp Image Failed. Exception: {0}", e.ToString()));
                return false;
            }
        }

        /// <summary>
        /// Public form for callers holding an ImageVO. The private overload joins the AppPhotos
        /// folder path with a relative name.
        /// </summary>
        public string GetImagePath(ImageVO _img)
        {
            return GetImagePath(_img.Path);
        }

        private string GetImagePath(string _path)
        {
            return string.Format("{0}/{1}", m_AppPhotoDirectory, _path);
        }

        #endregion

        #region Utility Methods

        private ImageVO CreateImageVO(Texture2D _texture, string _type, string _suffix)
        {
            ImageVO tmpVO  = new ImageVO();
            tmpVO.Path     = string.Format("{0}_{1}", _type, _suffix);
            tmpVO.Width    = _texture.width;
            tmpVO.Height   = _texture.height;

            return tmpVO;
        }

        /// <summary>
        /// Returns false for a duplicate id instead of letting Dictionary.Add throw, which lets
        /// DeletePhotos' rollback re-add the whole list.
        /// </summary>
        private bool AddPhotoToManifest(AppPhotoVO _photo)
        {
            if (IsPhotoInManifest(_photo)) return false;

            m_AppPhotoManifest.Photos.Add(_photo.Id, _photo);
            return true;
        }

        /// <summary>
        /// Returns false when the id is not in the manifest.
        /// </summary>
        private bool RemovePhotoFromManifest(AppPhotoVO _photo)
        {
            if (!IsPhotoInManifest(_photo)) return false;

            m_AppPhotoManifest.Photos.Remove(_photo.Id);
            return true;
        }

        private bool IsPhotoInManifest(AppPhotoVO _photo)
        {
            return IsPhotoInManifest(_photo.Id);
        }

        private bool IsPhotoInManifest(string _photoKey)
        {
            return m_AppPhotoManifest.Photos.ContainsKey(_photoKey);
        }

        private AddPhotoResult GetResultFromException(Exception _e)
        {
            // Masks the HRESULT to its low 16 bits; for example, 0x80070070 becomes 0x70 and
            // matches ERROR_DISK_FULL. Any other code maps to Failure.
            int hr = System.Runtime.InteropServices.Marshal.GetHRForException(_e) & 0xFFFF;
            bool isDiskFullException = hr == ERROR_HANDLE_DISK_FULL || hr == ERROR_DISK_FULL || hr == ENOSPC;

            return isDiskFullException ? AddPhotoResult.NotEnoughSpace : AddPhotoResult.Failure;
        }

        private void Log(object _message)
        {
            Debug.Log(string.Format("{0} - {1}", "[AppPhotoManager]", _message.ToString()));
        }

        private void LogError(object _message)
        {
            Debug.LogError(string.Format("{0} - {1}", "[AppPhotoManager]", _message.ToString()));
        }

        #endregion

        /// <summary>
        /// Returns the dictionary's live Values view, so later adds and deletes show through it,
        /// and it cannot be enumerated while they run.
        /// </summary>
        public ICollection<AppPhotoVO> GetAllPhotos()
        {
            return m_AppPhotoManifest.Photos.Values;
        }

        /// <summary>
        /// Rebuilds an RGB24 texture of the stored size from the raw file. Any read or load
        /// exception is logged and returns null, which callers check.
        /// </summary>
        public Texture2D LoadImage(ImageVO _imageVO)
        {
            try
            {
                byte[] imagebytes = GetImageBytes(_imageVO);
                Texture2D texture = new Texture2D(_imageVO.Width, _imageVO.Height, TextureFormat.RGB24, false);
                texture.LoadRawTextureData(imagebytes);
                texture.Apply();
                return texture;
            }
            catch (Exception e)
            {
                Debug.LogError(string.Format("LoadImage Failed: {0}", e.ToString()));
                return null;
            }
        }

        /// <summary>
        /// Throws if the file is missing; LoadImage catches that exception.
        /// </summary>
        public byte[] GetImageBytes(ImageVO _imageVO)
        {
            byte[] imagebytes = File.ReadAllBytes(GetImagePath(_imageVO.Path));
            return imagebytes;
        }
    }
}
