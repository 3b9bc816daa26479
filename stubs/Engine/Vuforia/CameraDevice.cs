// Stand-in for Vuforia's CameraDevice: the device camera's on/off state (no picture).
namespace Vuforia
{
	public class CameraDevice
	{
		public enum CameraDirection
		{
			CAMERA_BACK
		}

		private static CameraDevice s_Instance;

		internal bool m_Initialized;
		internal bool m_Started;

		static CameraDevice()
		{
			UnityEngine.EngineLoop.OnReset += () => { s_Instance = null; };
		}

		public static CameraDevice Instance
		{
			get { return s_Instance ?? (s_Instance = new CameraDevice()); }
		}

		/// <summary>
		/// Ignores direction and always succeeds; Vuforia opens the camera facing that way and can
		/// fail.
		/// </summary>
		public bool Init(CameraDirection direction)
		{
			m_Initialized = true;
			return true;
		}

		public bool Start()
		{
			m_Started = m_Initialized;
			return m_Started;
		}

		public bool Stop()
		{
			m_Started = false;
			VuforiaStandIn.CameraStopped();
			return true;
		}

		public bool Deinit()
		{
			m_Started = false;
			m_Initialized = false;
			return true;
		}
	}
}
