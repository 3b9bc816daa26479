namespace Altetia.AssetManagement
{
	/// <summary>What a library load does with an asset key that is already in the lookup.</summary>
	public enum AssetLibraryMergeEnum
	{
		OVERWRITE,
		IGNORE,
		/// <summary>
		/// Throws on the first clash; keys merged before it remain.
		/// </summary>
		ERROR
	}
}
