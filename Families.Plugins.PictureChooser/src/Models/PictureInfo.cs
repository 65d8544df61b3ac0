/*
 * Pairs an open picture stream with its file name; disposing the PictureInfo disposes the stream.
 */
using System;
using System.IO;

namespace Families.Plugins.PictureChooser.Models
{
	public class PictureInfo : IDisposable
	{
		private readonly Stream _stream;
		private readonly string _fileName;

		public Stream Stream => _stream;

		public string FileName => _fileName;

		public PictureInfo(Stream stream, string fileName)
		{
			_stream = stream;
			_fileName = fileName;
		}

		public void Dispose()
		{
			// A null stream is allowed and skipped.
			if (_stream != null)
				_stream.Dispose();
		}
	}
}
