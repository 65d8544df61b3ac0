namespace Families.Plugins.PictureChooser.Models
{
	/// <summary>
	/// Refers to a picture by location only; nothing here opens or owns the file, and neither value
	/// is checked for null.
	/// </summary>
	public class LocalPictureInfo
	{
		/// <summary>
		/// A unique identifier e.g. could be hashed from a path + file name.
		/// </summary>
		public string Id { get; }

		/// <summary>
		/// The full path including filename.
		/// </summary>
		public string FilePath { get; }

		public LocalPictureInfo(string id, string path)
		{
			Id = id;
			FilePath = path;
		}
	}
}
