using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Families.Core.Exceptions;
using Families.Core.Services.Authentication;
using MvvmCross.Platform;
using MvvmCross.Platform.Logging;
using Xunit;

namespace FamiliesCore.Tests
{
    /// <summary>
    /// A refused request becomes a FamiliesApiRequestException carrying the server's message, whether the
    /// body is a message, an object listing errors or a bare list of errors.
    /// </summary>
    public class OauthServiceBaseTests
    {
        /// <summary>Answers every request with the status and body of the running test.</summary>
        private class ServerHandler : HttpMessageHandler
        {
            public static string Body;

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                return Task.FromResult(new HttpResponseMessage(HttpStatusCode.BadRequest) { Content = new StringContent(Body) });
            }
        }

        [Theory]
        [InlineData("{\"message\":\"Unknown email\"}")]
        [InlineData("{\"errors\":[{\"code\":\"E12\",\"message\":\"Unknown email\"},{\"code\":\"E1\",\"message\":\"Other\"}]}")]
        [InlineData("[{\"code\":\"E12\",\"message\":\"Unknown email\"},{\"code\":\"E1\",\"message\":\"Other\"}]")]
        public async Task TheServerMessageIsReadFromAMessageOrTheFirstError(string body)
        {
            Mvx.RegisterSingleton<IMvxLog>(new MvxConsoleLog());
            ServerHandler.Body = body;
            var service = new AuthenticationService(new ServerHandler());

            var error = await Assert.ThrowsAsync<FamiliesApiRequestException>(() => service.AskForPasswordAsync("ann@example.org"));

            Assert.Equal("Unknown email", error.Message);
        }
    }
}
