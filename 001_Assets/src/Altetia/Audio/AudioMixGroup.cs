namespace Altetia.Audio
{
	/// <summary>The app's audio groups, as AudioManager group ids: background music, voice-over, sound effects.</summary>
	public enum AudioMixGroup
	{
		BG = -2,
		VO = -4,
		FX = -6
	}
}
