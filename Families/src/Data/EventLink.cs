/*
 * EventLink maps a tblEX row that ties an IDIR to an IDER in a role IDRO, with name, notes,
 * sentence override and flag columns. EventRole maps a tblRO row: an event name and role, a
 * default-role value, eight sentence texts, a tag byte and a used byte.
 */
using System;
using System.Xml.Serialization;
using SQLite;

namespace Families.Data {
	[Serializable]
	[SQLite.Table ("tblEX")]
	public class EventLink {
		[PrimaryKey, AutoIncrement]
		public int IDEX {
			get;
			set;
		}

		public int IDIR {
			get;
			set;
		}

		public int IDType {
			get;
			set;
		}

		public int OrderX {
			get;
			set;
		}

		public int IDERType {
			get;
			set;
		}

		public int IDER {
			get;
			set;
		}

		public int IDRO {
			get;
			set;
		}

		public string Given {
			get;
			set;
		}

		public string Surname {
			get;
			set;
		}

		public string Notes {
			get;
			set;
		}

		public string SentenceOverride {
			get;
			set;
		}

		public int Private {
			get;
			set;
		}

		public int AddSharedNotes {
			get;
			set;
		}

		/// <summary>
		/// Covers the ID and order fields only; Given, Surname, Notes, SentenceOverride, Private
		/// and AddSharedNotes are left out.
		/// </summary>
		public override string ToString () {
			return string.Format ("[EventLink: IDEX={0}, IDIR={1}, IDType={2}, OrderX={3}, IDERType={4}, IDER={5}, IDRO={6}",
				IDEX, IDIR, IDType, OrderX, IDERType, IDER, IDRO);
		}

		public EventLink () {
		}
	}

	[Serializable]
	[SQLite.Table ("tblRO")]
	public class EventRole {
		[PrimaryKey, AutoIncrement]
		public int IDRO {
			get;
			set;
		}

		public string EventName {
			get;
			set;
		}

		public string Role {
			get;
			set;
		}

		public int DefaultRole {
			get;
			set;
		}

		public string Sentence {
			get;
			set;
		}

		public string Sentence2 {
			get;
			set;
		}

		public string Sentence3 {
			get;
			set;
		}

		public string Sentence4 {
			get;
			set;
		}

		public string Sentence5 {
			get;
			set;
		}

		public string Sentence6 {
			get;
			set;
		}

		public string Sentence7 {
			get;
			set;
		}

		public string Sentence8 {
			get;
			set;
		}

		public byte Tag1 {
			get;
			set;
		}

		public byte Used {
			get;
			set;
		}

		public EventRole() {
		}
	}
}
