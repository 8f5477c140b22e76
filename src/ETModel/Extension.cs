/*
 * File-extension constants for asset handling, plus a test of whether an extension names a texture
 * image.
 */
namespace ETModel
{
    public static class Extension
	{
		/// <summary>
		/// assetbundle and prefab hold the same ".prefab" value.
		/// </summary>
		public const string assetbundle = ".prefab";
		public const string dll = ".dll";
		public const string PNG = ".PNG";
		public const string png = ".png";
		public const string atlas = ".spriteatlasv2";
		public const string jpg = ".jpg";
		public const string JPG = ".JPG";
		public const string cs = ".cs";
		public const string js = ".js";
		public const string meta = ".meta";
		public const string prefab = ".prefab";
		public const string unity = ".unity";
		public const string mat = ".mat";
		public const string xlsx = ".xlsx";
		/// <summary>
		/// Matching is exact and case-sensitive: only .png, .PNG, .jpg and .JPG return true, so
		/// ".Png" or ".jpeg" return false.
		/// </summary>
		public static bool IsTexture(string extension)
		{
			if (extension == Extension.PNG|| extension == Extension.jpg|| extension==Extension.png|| extension==Extension.JPG)
			{
				return true;
			}
			return false;
		}
	}			
}
