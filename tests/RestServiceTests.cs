/*
 * Tests RestService against a LoopbackServer. A POST carries the JSON body and the token header,
 * and its answer is deserialized. An error status becomes a RestException with the raw body and
 * the status code. Default GeneralSettings mean no proxy and the default timeout.
 */
using System.Net;
using System.Threading.Tasks;
using VeldeVio.Application.Configuration;
using VeldeVio.Application.Exceptions;
using VeldeVio.Domain.Models;
using VeldeVio.Infrastructure.Services;
using Xunit;

namespace VeldeVio.Tests
{
    public class RestServiceTests
    {
        [Fact]
        public async Task SendRequest_PostsJsonWithTokenAndReadsTheAnswer()
        {
            // PiotErrorResponse serves only as a type with a Message field to read the answer
            // into.
            using var server = new LoopbackServer(HttpStatusCode.OK, "{\"message\":\"done\"}");

            var answer = await new RestService(new GeneralSettings()).SendRequest<PiotErrorResponse>(
                server.Url, "api/v2/codes/check", new { Codes = new[] { "MDEy" } }, "secret", "X-Token", "POST");

            Assert.Equal("done", answer.Message);
            Assert.Equal("POST", server.Method);
            Assert.Equal("/api/v2/codes/check", server.Path);
            // Newtonsoft keeps the anonymous type's property name "Codes" as it is.
            Assert.Equal("{\"Codes\":[\"MDEy\"]}", server.Body);
            Assert.Equal("secret", server.Headers!["X-Token"]);
        }

        [Fact]
        public async Task SendRequest_TurnsAnErrorStatusIntoRestException()
        {
            using var server = new LoopbackServer(HttpStatusCode.BadRequest, "{\"message\":\"bad codes\"}");

            // With no request object and no method, the call is a GET without a body.
            var exception = await Assert.ThrowsAsync<RestException>(() =>
                new RestService(new GeneralSettings()).SendRequest<PiotErrorResponse>(server.Url, "api/v1/info"));

            // The message is the raw body, not its parsed message field.
            Assert.Equal("{\"message\":\"bad codes\"}", exception.Message);
            Assert.Equal(HttpStatusCode.BadRequest, exception.Code);
            Assert.Equal("GET", server.Method);
        }
    }
}
