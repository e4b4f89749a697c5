using VeldeVio.Infrastructure.Services;
using Xunit;

namespace VeldeVio.Tests
{
    public class PriceServiceTests
    {
        [Fact]
        public void EncodeMrp_IsDecodedBackFromTheCodesPricePosition()
        {
            var service = new PriceService();
            var price = service.EncodeMrp(15000);

            Assert.Equal(15000, service.DecodeMrp("010460043993125621ABCD" + price + "91EE10"));
            Assert.Equal(0, service.DecodeMrp(new string('A', 25)));
        }
    }
}
