/*
 * Spins a transform around its z axis while playing, driven by the shared per-frame update event
 * between Play and Stop.
 */
using System;
using UnityEngine;
using Altetia.Events;
using Altetia.Util;

namespace Altetia.UIControl.Progress
{
    public class ActivityIndicator : AbstractUIControl
    {

        [SerializeField]
        public Transform RotationTransform;

        [SerializeField]
        public float RotationDegreesPerSecond = -1080;

        public void Play()
        {
            UpdateUtil.OnUpdate += HandleOnUpdate;
        }

        public void Stop()
        {
            UpdateUtil.OnUpdate -= HandleOnUpdate;
        }

        private void HandleOnUpdate(object sender, UpdateEventArgs e)
        {
            // Scaling by frame time keeps the speed in degrees per second; the default of -1080 is
            // three full turns each second.
            RotationTransform.Rotate(0, 0, RotationDegreesPerSecond * Time.deltaTime);
        }

        protected override void DisposeSelf()
        {
            Stop();
            base.DisposeSelf();
        }

    }
}
