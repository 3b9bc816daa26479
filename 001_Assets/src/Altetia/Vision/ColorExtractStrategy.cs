namespace Altetia.Vision
{
	/**
	 * How ExtractColorsFromTexture picks the colour of an area.
	 **/
	public enum ColorExtractStrategy
	{
		/// <summary>
		/// ExtractKeyColor and ExtractTextureColorsOnGrid pass this value unchanged to
		/// ExtractColorsFromTexture.ExtractColor.
		/// </summary>
		Average,
		Center,
		Mode
	}
}
