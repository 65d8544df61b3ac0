/*
 * Maps tblER event rows; EvtType maps the tblET event types they point to through IDET. Birth,
 * christening, death and burial live on Person, not as rows, so GetSpecialEvent builds an
 * in-memory Event for them. Its negative IDER encodes both the person and the kind as -(ID*4 +
 * kind), and GetSpecialEvent(int) decodes that key to rebuild the same event. EventType and
 * Location are looked up through AppContext.DB on each read and are skipped by both SQLite and XML
 * serialization.
 */
using System;
using System.Xml.Serialization;
using SQLite;

namespace Families.Data {
	[Serializable]
	[SQLite.Table ("tblER")]
	public class Event {
		public enum SpecialEventType {
			None = -1,
			Birth = 0,
			Chris,
			Death,
			Buried,
			Marriage
		};
	
		[PrimaryKey, AutoIncrement]
		public int IDER {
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

		public int IDIDOwner {
			get;
			set;
		}

		public int IDET {
			get;
			set;
		}

		[Ignore]
		[XmlIgnore]
		public EvtType EventType { get { return AppContext.DB.GetEventType(IDET); } }

		public int OrderX {
			get;
			set;
		}

		public int EventSD {
			get;
			set;
		}

		public string EventD {
			get;
			set;
		}

		public int IDLREvent {
			get;
			set;
		}

		[Ignore]
		[XmlIgnore]
		public string Location { get { return AppContext.DB.GetLocation(IDLREvent); } }

		public string Desc {
			get;
			set;
		}

		public int IDAR {
			get;
			set;
		}

		public string Description {
			get;
			set;
		}

		/// <summary>
		/// DeathCause, Cremated, IDEX and Shared are not columns; DeathCause and Cremated are
		/// filled only on synthesized death and burial events.
		/// </summary>
		[Ignore]
		public string DeathCause {
			get;
			set;
		}

		[Ignore]
		public int Cremated {
			get;
			set;
		}

		[Ignore]
		public int IDEX {
			get;
			set;
		}

		[Ignore]
		public bool Shared {
			get;
			set;
		}

		/// <summary>
		/// Unary minus binds first, so -21 gives 21 % 4 = 1 (Chris) and 21 / 4 = 5, the ID passed
		/// to GetPersonById. Kinds 0 to 3 are the only possible results, so Marriage never comes
		/// from this path.
		/// </summary>
		public static Event GetSpecialEvent(int eventId) {
			int t = -eventId % 4;
			Person p = AppContext.DB.GetPersonById (-eventId / 4);
			return GetSpecialEvent ((SpecialEventType)t, p);
		}

		/// <summary>
		/// None and Marriage match no case and return an Event with default fields, except IDIR
		/// when Legacy8Plus is set.
		/// </summary>
		public static Event GetSpecialEvent(SpecialEventType type, Person person) {
			Event e = new Event ();
			switch (type) {
			// OrderX -4 to -1 keeps birth, christening, death and burial in that order among
			// themselves.
			case SpecialEventType.Birth:
				e.IDER = -(person.ID * 4);
				// Without Legacy8Plus, IDIR is set only inside a matched case; with it, the
				// assignment after the switch covers every kind.
				if (!AppContext.DB.Legacy8Plus) {
					e.IDIR = person.IDIR;
				}
				e.IDType = 30;
				e.IDET = 0;
				e.OrderX = -4;
				e.EventSD = person.BirthSD;
				e.EventD = person.BirthD;
				e.IDLREvent = person.IDLRBirth; 
				e.Desc = person.BirthNote;
				e.IDAR = person.IDARBirth;
				break;
			case SpecialEventType.Chris:
				e.IDER = -(person.ID * 4 + 1);
				if (!AppContext.DB.Legacy8Plus) {
					e.IDIR = person.IDIR;
				}
				e.IDType = 30;
				e.IDET = 0;
				e.OrderX = -3;
				e.EventSD = person.ChrisSD;
				e.EventD = person.ChrisD;
				e.IDLREvent = person.IDLRChris; 
				e.Desc = person.ChrisNote;
				e.IDAR = person.IDARChris;
				break;
			case SpecialEventType.Death:
				e.IDER = -(person.ID * 4 + 2);
				if (!AppContext.DB.Legacy8Plus) {
					e.IDIR = person.IDIR;
				}
				e.IDType = 30;
				e.IDET = 0;
				e.OrderX = -2;
				e.EventSD = person.DeathSD;
				e.EventD = person.DeathD;
				e.IDLREvent = person.IDLRDeath; 
				e.Desc = person.DeathNote;
				e.IDAR = person.IDARDeath;
				e.DeathCause = person.DeathCause;
				break;
			case SpecialEventType.Buried:
				e.IDER = -(person.ID * 4 + 3);
				if (!AppContext.DB.Legacy8Plus) {
					e.IDIR = person.IDIR;
				}
				e.IDType = 30;
				e.IDET = 0;
				e.OrderX = -1;
				e.EventSD = person.BuriedSD;
				e.EventD = person.BuriedD;
				e.IDLREvent = person.IDLRBuried; 
				e.Desc = person.BuriedNote;
				e.IDAR = person.IDARBuried;
				e.Cremated = person.Cremated;
				break;
			}
			if (AppContext.DB.Legacy8Plus) {
				e.IDIR = person.IDIR;
			}
			return e;
		}

		public Event () {
		}
	}

	/// <summary>
	/// Maps a tblET row: an event type name with ShowDate, ShowDescription and ShowPlace integers.
	/// Unlike Event, it carries no [Serializable].
	/// </summary>
	[SQLite.Table ("tblET")]
	public class EvtType {
		[PrimaryKey, AutoIncrement]
		public int IDET {
			get;
			set;
		}

		public string EventType {
			get;
			set;
		}

		public int ShowDate {
			get;
			set;
		}

		public int ShowDescription {
			get;
			set;
		}

		public int ShowPlace {
			get;
			set;
		}

		public EvtType () {
		}
	}
}
