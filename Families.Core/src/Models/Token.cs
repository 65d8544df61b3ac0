/*
 * Access token record, read from the JSON "access_token" property through its constructor.
 */
using Newtonsoft.Json;

namespace Families.Core.Models
{
	internal class Token
	{
		[JsonConstructor]
		public Token(string accessToken)
		{
			AccessToken = accessToken;
		}

		[JsonProperty("access_token")]
		public string AccessToken { get; private set; }
	}
}
