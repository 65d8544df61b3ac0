/*
 * HTTP handler that adds the stored token as an access_token query parameter to every outgoing
 * request before passing it on. The constructor rejects a null or empty token.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Families.Core.Filters
{
	internal class ApiHttpFilter : HttpClientHandler
	{
        private readonly string _token;

        public ApiHttpFilter(string token)
        {
            if (string.IsNullOrEmpty(token))
            {
                throw new ArgumentException("[Token cannot be null]");
            }

            _token = token;
        }

		protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
		{
          var uri = request.RequestUri.AbsoluteUri;                  

		  if (uri.Contains("?"))
            {
                uri = uri + "&access_token=" + _token;
            }
            else
            {
                uri = uri + "?access_token=" + _token;
            }

            request.RequestUri = new Uri(uri);

			return base.SendAsync(request, cancellationToken);
		}
	}
}
