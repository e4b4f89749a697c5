/*
 * Tests the extensions that judge a checked code and copy verification answers into the internal
 * response. IsValid is tested online (false) and offline (true). Online, it stops at the first
 * failing early check and then gathers the later reasons and the price check. Offline, only the
 * message and the blocked flag count. AddCodes is tested for taking the first inner response and
 * for its time fallback.
 */
using System;
using System.Collections.Generic;
using VeldeVio.Application.Extensions;
using VeldeVio.Application.Models;
using VeldeVio.Domain.Models;
using Xunit;

namespace VeldeVio.Tests
{
    public class CodesExtensionsTests
    {
        private const string Blocked = "Розничная продажа продукции заблокирована";
        private const string WrongPrice = "Продажа товара по цене ниже или выше максимальной розничной цены запрещена";

        /// <summary>
        /// Passes every online check; each test switches off only the flags it needs to fail.
        /// </summary>
        private static PiotCodeResponse ValidCode() => new()
        {
            Cis = "0104600439931256213ABCDEF",
            Valid = true,
            Found = true,
            Verified = true,
            Utilised = true,
            Realizable = true
        };

        [Fact]
        public void IsValid_Online_AcceptsAValidCodeWithoutErrors()
        {
            Assert.True(ValidCode().IsValid(false, out var errors));
            // On success the errors value is null, not an empty list.
            Assert.Null(errors);
        }

        [Fact]
        public void IsValid_Online_StopsAtTheFirstOfStructureFoundSignatureApplied()
        {
            var code = ValidCode();
            code.Found = false;
            code.Verified = false;
            code.IsBlocked = true;

            // Found, Verified and IsBlocked all fail, yet the only reason reported is that the
            // code was not found, because an early failure ends the checks.
            Assert.False(code.IsValid(false, out var errors));
            Assert.Equal(new[] { "КМ не найден" }, errors);
        }

        [Fact]
        public void IsValid_Online_GathersTheLaterReasons()
        {
            var code = ValidCode();
            code.Realizable = false;
            code.IsBlocked = true;
            code.ExpireDate = DateTime.Now.AddDays(-1);

            // Once the early checks pass, each later failure adds its own reason in this order:
            // not in circulation, Blocked, expired.
            Assert.False(code.IsValid(false, out var errors));
            Assert.Equal(new[] { "КМ не введён в оборот", Blocked, "Истек срок годности продукции" }, errors);
        }

        /// <summary>
        /// Row 1: a selling price of 14000 against an Mrp of 15000 fails. Row 2: a selling price of
        /// 0 with Smp 5000 and a package of 2 fails. Row 3: a selling price equal to Mrp passes
        /// even with Smp set.
        /// </summary>
        [Theory]
        [InlineData(15000, 14000, null, null, false)]
        [InlineData(15000, 0, 5000, 2, false)]
        [InlineData(15000, 15000, 5000, 3, true)]
        public void IsValid_Online_ChecksThePriceAgainstMrp(int mrp, int? sellingMrp, int? smp, int? packageQuantity, bool expected)
        {
            var code = ValidCode();
            code.Mrp = mrp;
            code.SellingMrp = sellingMrp;
            code.Smp = smp;
            code.PackageQuantity = packageQuantity;

            Assert.Equal(expected, code.IsValid(false, out var errors));
            // Only a failing row checks errors, and then the wrong-price text is the single
            // reason.
            if (!expected)
                Assert.Equal(new[] { WrongPrice }, errors);
        }

        [Fact]
        public void IsValid_Offline_CountsOnlyTheMessageAndTheBlockedFlag()
        {
            // Offline, a false Valid flag and a true Sold flag are ignored, so this code passes.
            Assert.True(new PiotCodeResponse { Valid = false, Sold = true }.IsValid(true, out _));

            // The service's message becomes the single reason, unchanged.
            Assert.False(new PiotCodeResponse { Message = "Код не найден в локальной базе" }.IsValid(true, out var errors));
            Assert.Equal(new[] { "Код не найден в локальной базе" }, errors);

            Assert.False(new PiotCodeResponse { IsBlocked = true }.IsValid(true, out errors));
            Assert.Equal(new[] { Blocked }, errors);
        }

        [Fact]
        public void AddCodes_TakesTheFirstInnerResponseOnly()
        {
            var code = ValidCode();
            // Set so that the test can see it come out as SellingMrp.
            code.Mrp = 15000;
            var response = new PiotCodesResponse
            {
                CodesResponseInternal = new List<PiotCodesResponseInternal>
                {
                    new() { RequestId = "first", RequestTimestamp = 1700000000123, Codes = { code } },
                    new() { RequestId = "second", RequestTimestamp = 1, Codes = { ValidCode() } }
                }
            };
            var result = new InternalCodesResponseDto();

            // Copies only the codes of the first inner response: its reqId becomes Uuid, and its
            // reqTimestamp becomes Time as decimal text.
            result.AddCodes(response);

            var added = Assert.Single(result.Codes!);
            Assert.Equal(code.Cis, added.Code);
            Assert.Equal(15000, added.SellingMrp);
            Assert.True(added.Valid);
            Assert.Equal("first", added.Uuid);
            Assert.Equal("1700000000123", added.Time);
        }

        [Fact]
        public void AddCodes_FallsBackToNowWithoutATimestamp()
        {
            var before = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            var result = new InternalCodesResponseDto();

            result.AddCodes(new PiotCodesResponse
            {
                CodesResponseInternal = new List<PiotCodesResponseInternal> { new() { Codes = { new PiotCodeResponse() } } }
            });

            var added = Assert.Single(result.Codes!);
            // A default PiotCodeResponse fails the online checks, so the result is not valid.
            Assert.False(added.Valid);
            // With no timestamp (0), Time falls back to the current Unix milliseconds, which lie
            // between the readings taken before and after the call.
            Assert.InRange(long.Parse(added.Time!), before, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
        }
    }
}
