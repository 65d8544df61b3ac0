/*
 * Publication subtype with no members of its own; only its runtime type, which Equals checks, sets
 * it apart.
 */
using System;
using System.Collections.Generic;

namespace Families.Core.Models
{
	public class PublicationAlbum : Publication
	{
        public PublicationAlbum(Member poster, IEnumerable<Picture> pictures, int id, DateTime publishDate, Album album) : base(poster, pictures, id, publishDate, album)
		{
		}
	}
}
