/*
 * Tests that a price encoded by IPriceService decodes back from its place inside a code, and that
 * a code with no price there decodes to 0.
 */
using Microsoft.Extensions.DependencyInjection;
using VeldeVio.Application.Contracts;
using VeldeVio.DependencyInjection;
using Xunit;

namespace VeldeVio.Tests
{
    public class PriceServiceTests
    {
        [Fact]
        public void EncodeMrp_IsDecodedBackFromTheCodesPricePosition()
        {
            var service = new ServiceCollection().AddServices().BuildServiceProvider().GetRequiredService<IPriceService>();
            var price = service.EncodeMrp(15000);

            // The encoded price follows a 22-character prefix and comes before "91EE10", which is
            // where DecodeMrp reads it.
            Assert.Equal(15000, service.DecodeMrp("010460043993125621ABCD" + price + "91EE10"));
            // A code of 25 'A' characters gives 0.
            Assert.Equal(0, service.DecodeMrp(new string('A', 25)));
        }
    }
}
