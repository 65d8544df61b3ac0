/*
 * Registers a resolver with TypeManager for Java classes in the
 * com/prirovan/roundcornerprogressbar package, which looks up each Java class name in a table of
 * Java-to-managed type names and loads the match with Type.GetType.
 */
using System;

namespace Java.Interop {
	internal class __TypeRegistrations {
		/// <summary>
		/// Each entry is a Java class path and a managed type name joined by a colon; it stays null
		/// until the first lookup.
		/// </summary>
		static string [] package_com_prirovan_roundcornerprogressbar_mappings;

		public static void RegisterPackages ()
		{
			TypeManager.RegisterPackages(new string[] {"com/prirovan/roundcornerprogressbar"}, new Converter<string, Type> [] {
new Converter<string, Type> (lookup_com_prirovan_roundcornerprogressbar_package),
});
		}

		static Type Lookup (string[] mappings, string javaType)
		{
			string type = TypeManager.LookupTypeMapping (mappings, javaType);
			// A Java name with no mapping returns null here without reaching Type.GetType.
			if (type == null)
				return null;

			return Type.GetType (type);
		}

		static Type lookup_com_prirovan_roundcornerprogressbar_package (string klass)
		{
			// The table is built only on the first lookup and reused after that.
			if (package_com_prirovan_roundcornerprogressbar_mappings == null) {
				package_com_prirovan_roundcornerprogressbar_mappings = new string[] {
 "com/prirovan/roundcornerprogressbar/BuildConfig:Prirovan.ProgressBar.BuildConfig",
 "com/prirovan/roundcornerprogressbar/IconRoundCornerProgressBar:Prirovan.ProgressBar.IconRoundCornerProgressBar",
 "com/prirovan/roundcornerprogressbar/RoundCornerProgressBar:Prirovan.ProgressBar.RoundCornerProgressBar",
 "com/prirovan/roundcornerprogressbar/RoundCornerTextView:Prirovan.ProgressBar.RoundCornerTextView",
 "com/prirovan/roundcornerprogressbar/TextRoundCornerProgressBar:Prirovan.ProgressBar.TextRoundCornerProgressBar",
				};
			}
			return Lookup (package_com_prirovan_roundcornerprogressbar_mappings, klass);
		}
	}
}
