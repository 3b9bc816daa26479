/*
 * Saves every marker image of a sample to the photo album. One SaveImageToAlbumCommand per marker,
 * using raw bytes and its fallback key, is queued in a SequentialCommand. A failed save stops the
 * sequence and shows an error modal: Retry appends a fresh command for that image and restarts the
 * sequence, and Cancel completes with failure. Completion of the sequence counts as success.
 * Either outcome tears the sequence down before OnComplete fires.
 */
using Altetia.Command;
using Altetia.Core;
using Altetia.Util;
using TelsaTia.NorlaRio.Data.Content;
using TelsaTia.NorlaRio.Sample.Data;
using TelsaTia.NorlaRio.UI.Views;
using System;

namespace TelsaTia.NorlaRio.Sample.Command
{
    public class SaveSampleMarkersToAlbumCommand : KAbstractDisposable, ICommand
    {

        public event EventHandler OnComplete;

        public CommandState CurrentState { get; private set; }
        public bool WasSuccessful { get; private set; }
        private SampleVO m_Sample;
        private SequentialCommand m_Sequence;


        public SaveSampleMarkersToAlbumCommand(SampleVO sample)
            : base()
        {
            CurrentState = CommandState.Idle;
            m_Sample = sample;
        }

        protected override void DisposeSelf()
        {
            OnComplete = null;
            endSaveSampleMarkersToAlbum();

            base.DisposeSelf();
        }

        public void Start()
        {
            // Start only acts from Idle, so the sequence is built once per instance.
            if (CurrentState != CommandState.Idle)
                return;

            CurrentState = CommandState.Running;
            startSaveSampleMarkersToAlbum();
        }

        private void startSaveSampleMarkersToAlbum()
        {
            m_Sequence = new SequentialCommand();

            foreach (SampleMarkerPrintoutVO markerPrintout in m_Sample.MarkerImages)
            {
                queueImageSave(m_Sample.MarkerImagesLibrary, markerPrintout.ImageAssetKey, markerPrintout.FallbackImageAssetKey);
            }

            // The handler is attached before Start, so a completion raised during Start still
            // reaches it.
            m_Sequence.OnComplete += HandleSequenceOnComplete;

            m_Sequence.Start();
        }

        private void endSaveSampleMarkersToAlbum()
        {
            // The null check lets both complete and DisposeSelf call this, in either order.
            if (m_Sequence != null)
            {
                m_Sequence.OnComplete -= HandleSequenceOnComplete;
                m_Sequence.Dispose();
                m_Sequence = null;
            }
        }

        private void HandleSaveImageOnComplete(object sender, EventArgs e)
        {
            // The sender is always a SaveImageToAlbumCommand, because only queueImageSave attaches
            // this handler. A successful save needs no action here.
            SaveImageToAlbumCommand cmd = sender as SaveImageToAlbumCommand;
            if (!cmd.WasSuccessful)
            {
                UnityEngine.Debug.Log("Save image failed. Stopping for error");
                m_Sequence.Stop();

                // Retry rebuilds the save from the failed command's library, key and fallback key,
                // so the new attempt gets its own fallback retry as well.
                ErrorModalInitData errData =
                    new ErrorModalInitData()
                    {
                        BtnLayout = ErrorModalButtonLayout.TwoButtons,
                        Title = "Error",
                        Message = "There was a problem saving images to your photo album."
                        + " Please check you have given the correct permissions and have enough space on your device.",
                        Button1Txt = "Retry",
                        Button1Callback = new Action(() => { queueImageSave(cmd.LibraryPath, cmd.ImageAssetKey, cmd.FallbackAssetKey); m_Sequence.Start(); }),
                        Button2Txt = "Cancel",
                        Button2Callback = CompleteFailure
                    };
                // The modal's buttons decide the outcome, and the command stays Running until one
                // is pressed.
                AppContent.Instance.UI_MANAGER.Show<ErrorModal>("ViewError.prefab", errData);
            }
        }

        private void HandleSequenceOnComplete(object sender, EventArgs e)
        {
            CompleteSuccess();
        }

        private void queueImageSave(string lib, string path, string fallbackPath)
        {
            SaveImageToAlbumCommand cmd;
            cmd = new SaveImageToAlbumCommand(lib, path, SaveImageToAlbumCommand.ImageAssetType.Bytes, fallbackPath);
            cmd.OnComplete += HandleSaveImageOnComplete;

            // This serves both the initial list and retries, so every save is built the same way.
            m_Sequence.AppendCommand(cmd);
        }

        private void CompleteSuccess()
        {
            WasSuccessful = true;
            complete();
        }

        private void CompleteFailure()
        {
            WasSuccessful = false;
            complete();
        }

        private void complete()
        {
            // The sequence is torn down first, so no sequence event arrives after completion.
            endSaveSampleMarkersToAlbum();
            CurrentState = CommandState.Complete;
            EventUtil.NotifyEvent(OnComplete, this);
        }
    }
}
