/*
 * Row classes for picture metadata and image data. ImageInfo maps to tblBR and describes a picture
 * attached to a record through IDIR and IDType, and it carries an ImageId column. ImageRecord owns
 * the Images table, with an autoincrement ImageId key and both byte arrays. ImageBlob and
 * ThumbnailBlob map to that same table but each exposes only one blob, so a query can load just
 * the full image or just the thumbnail. The Base64 classes have no table attribute and carry the
 * data as text.
 */
using System;
using SQLite;
using Xamarin.Forms;

namespace Families.Data
{
	[Serializable]
	[Table("tblBR")]
	public class ImageInfo
	{
		[PrimaryKey]
		[AutoIncrement]
		public int IDBR { get; set; }
		public int IDIR { get; set; }
		public int IDType { get; set; }
		public byte PicType { get; set; }
		public int PicOrder { get; set; }
		public string PicName { get; set; }
		public string PicNameURL { get; set; }
		public int IDBPPic { get; set; }
		public string PicCaption { get; set; }
		public string PicDate { get; set; }
		public string PicDesc { get; set; }
		public string PicSoundName { get; set; }
		public string PicSoundNameURL { get; set; }
		public int IDBPSound { get; set; }
		public int PicPref { get; set; }

		public int ImageId { get; set; }
    }

    public class ImageBase64
    {
        public int IDBR { get; set; }
        public string Image { get; set; }
    }

    public class ThumbnailBase64
	{
		public int IDBR { get; set; }
		public string Thumbnail { get; set; }
	}

	/// <summary>
	/// Shares the Images table with ThumbnailBlob and ImageRecord, so its property names must match
	/// that table's columns.
	/// </summary>
	[Table("Images")]
    public class ImageBlob
    {
        public int IDBR { get; set; }
        public byte[] Image { get; set; }
    }

    [Table("Images")]
    public class ThumbnailBlob
    {
        public int IDBR { get; set; }
        public byte[] Thumbnail { get; set; }
    }

	[Table("Images")]
    public class ImageRecord
    {
		[PrimaryKey]
		[AutoIncrement]
		public int ImageId { get; set; }
        public byte[] Image { get; set; }
        public byte[] Thumbnail { get; set; }
    }

	/// <summary>
	/// Pairs a numeric id with the kind of record it refers to, expressed as a
	/// Database.MediaIdType.
	/// </summary>
	public class ImageIdInfo
	{
		public int ID;
		public Database.MediaIdType IDType;

		public ImageIdInfo(int id, Database.MediaIdType type)
		{
			ID = id;
			IDType = type;
		}
	}
}
