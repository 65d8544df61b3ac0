using System.Reflection;
using Android.Content;

namespace Families
{
	/// <summary>
	/// The app's texts, read by name from its Android string resources.
	/// </summary>
	public static class SR
	{
		static Context context;

		public static void Initialize(Context context)
		{
			SR.context = context;
		}

		/// <summary>
		/// The text of the string resource named key, or the key itself when there is no such
		/// resource.
		/// </summary>
		public static string Get(string key)
		{
			FieldInfo field = typeof(FamiliesShared.Droid.Resource.String).GetField(key);
			if (field == null || context == null)
				return key;
			try
			{
				return context.Resources.GetString((int)field.GetValue(null));
			}
			catch (Android.Content.Res.Resources.NotFoundException)
			{
				return key;
			}
		}

		/// <summary>
		/// The male or female form of a text written "male/female".
		/// </summary>
		public static string GetForGender(string key, bool male)
		{
			return GetForGender(key, male, 0);
		}

		/// <summary>
		/// A text with forms for both lines ("male/female/male/female") gives the form for the
		/// father's line (0) or the mother's line (1); other texts give their male or female form.
		/// </summary>
		public static string GetForGender(string key, bool male, int line)
		{
			string[] forms = Get(key).Split('/');
			int index = (male ? 0 : 1) + 2 * line;
			if (forms.Length < 4 || index >= forms.Length)
				index = male ? 0 : 1;
			return forms[index < forms.Length ? index : 0];
		}
	}
}
