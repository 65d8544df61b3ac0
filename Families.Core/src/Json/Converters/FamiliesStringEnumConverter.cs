/*
 * Declares no members, so it behaves exactly like Json.NET's StringEnumConverter.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Families.Core.Json.Converters
{
	public class FamiliesStringEnumConverter : StringEnumConverter
	{
	}
}
