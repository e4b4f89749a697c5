/*
 * Turns a code-check response into internal result DTOs and decides the validity of each code.
 * AddCodes reads the first entry of the response's internal list and appends one
 * InternalCodeResponseDto for each code in it, calling IsValid with that entry's offline flag.
 * IsValid returns either true with null errors, or false with the list of reasons. A failing check
 * records its reason and throws a bare Exception, and the catch turns the reasons collected so far
 * into the errors result. Any other exception thrown inside the try also ends in false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VeldeVio.Application.Models;
using VeldeVio.Domain.Models;

namespace VeldeVio.Application.Extensions
{
    public static class CodesExtensions
    {
        public static void AddCodes(this InternalCodesResponseDto internalResponse,
            PiotCodesResponse piotResponse)
        {
            internalResponse.Codes ??= new List<InternalCodeResponseDto>();
            // Only the first element is used; First throws if the list is empty.
            PiotCodesResponseInternal internalResponseData = piotResponse.CodesResponseInternal!.First();

            foreach (var code in internalResponseData.Codes)
            {
                var isValid = code.IsValid(internalResponseData.IsCheckedOffline, out List<string>? errors);
                // A stored timestamp of 0 means none was given, so the current UTC Unix time in
                // milliseconds is used instead, e.g. 1700000000000 becomes "1700000000000". It is
                // computed inside the loop, so codes in the same call may get slightly different
                // times.
                var time = (internalResponseData.RequestTimestamp != 0
                            ? internalResponseData.RequestTimestamp
                            : DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()).ToString();

                // Existing entries in Codes are kept and new ones are appended; SellingMrp here is
                // taken from the code's Mrp.
                internalResponse.Codes.Add(new InternalCodeResponseDto
                {
                    Code = code.Cis,
                    SellingMrp = code.Mrp,
                    Valid = isValid,
                    Errors = errors,
                    Uuid = internalResponseData.RequestId,
                    Time = time
                });
            }
        }

        public static bool IsValid(this PiotCodeResponse codeObject,
            bool isCheckedOffline,
            out List<string>? errors)
        {
            var nonValidReasons = new List<string>();
            errors = null;
            try
            {
                // Offline results are judged only by Message and IsBlocked; the first of these
                // that fails gives the single reason.
                if (isCheckedOffline)
                {
                    if (!string.IsNullOrEmpty(codeObject.Message))
                    {
                        nonValidReasons.Add(codeObject.Message!);
                        throw new Exception();
                    }

                    if (codeObject.IsBlocked)
                    {
                        nonValidReasons.Add("Розничная продажа продукции заблокирована");
                        throw new Exception();
                    }

                    return true;
                }

                // These four gating checks run in order and stop at the first failure, so at most
                // one of their reasons is reported.
                if (!codeObject.Valid)
                {
                    nonValidReasons.Add("Структура КМ не валидная");
                    throw new Exception();
                }

                if (!codeObject.Found)
                {
                    nonValidReasons.Add("КМ не найден");
                    throw new Exception();
                }

                if (!codeObject.Verified)
                {
                    nonValidReasons.Add("Проверка крипто-подписи КМ завершилась с ошибкой");
                    throw new Exception();
                }

                if (!codeObject.Utilised)
                {
                    nonValidReasons.Add("КМ не нанесён");
                    throw new Exception();
                }

                // From here on, checks accumulate, so one code can get several reasons, e.g. both
                // sold and blocked.
                if (!codeObject.Realizable && !codeObject.GrayZone && !codeObject.Sold)
                    nonValidReasons.Add("КМ не введён в оборот");
                if (codeObject.Sold)
                    nonValidReasons.Add("КМ выведен из оборота");
                if (codeObject.IsBlocked)
                    nonValidReasons.Add("Розничная продажа продукции заблокирована");
                // The expiry date is compared with local time, and a date equal to now already
                // counts as expired.
                if (codeObject.ExpireDate != null && codeObject.ExpireDate <= DateTime.Now)
                    nonValidReasons.Add("Истек срок годности продукции");

                if (codeObject.Mrp > 0 && codeObject.SellingMrp > 0 && codeObject.Mrp != codeObject.SellingMrp)
                {
                    nonValidReasons.Add("Продажа товара по цене ниже или выше " +
                                        "максимальной розничной цены запрещена");
                }

                // Applies only when all three values are positive, e.g. Smp 500 with
                // PackageQuantity 20 needs Mrp 10000 and 19 fails; a code failing both price
                // checks gets the same message twice.
                if (codeObject is { Mrp: > 0, Smp: > 0, PackageQuantity: > 0 } &&
                    codeObject.Mrp != codeObject.Smp * codeObject.PackageQuantity)
                    nonValidReasons.Add("Продажа товара по цене ниже или выше " +
                                        "максимальной розничной цены запрещена");

                // Reaching here with no reasons means valid; otherwise the throw sends the reasons
                // to the catch.
                if (nonValidReasons.Count != 0)
                    throw new Exception();
            }
            catch (Exception)
            {
                errors = nonValidReasons;
                return false;
            }

            return true;
        }
    }
}
