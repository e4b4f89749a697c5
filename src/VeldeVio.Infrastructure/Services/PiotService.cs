/*
 * Sends marking codes to a PIOT service for checking, turns the reply into an
 * InternalCodesResponseDto, and probes the same service's status endpoint. CheckCodesAsync runs
 * CheckLicense first, so an ERROR license state stops a check before any request is made.
 * Transport goes through the injected IRestService. The check reads PiotUrl and PmsrInfo from the
 * shared GeneralSettings. GetStatusAsync writes CodesRequestTimeout back into those settings, so
 * readers of that timeout see the new value only after a status call has succeeded.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using VeldeVio.Application.Configuration;
using VeldeVio.Application.Contracts;
using VeldeVio.Application.Exceptions;
using VeldeVio.Application.Extensions;
using VeldeVio.Application.Models;
using VeldeVio.Common.Extensions;
using VeldeVio.Domain.Models;
using VeldeVio.Infrastructure.Utils.StaticData;
using Newtonsoft.Json;
using Microsoft.Extensions.Logging;
namespace VeldeVio.Infrastructure.Services
{
    public class PiotService(
        IRestService restService,
        IPriceService priceService,
        GeneralSettings generalSettings,
        ILicenseMonitoring licenseMonitoring,
        ILogger<PiotService> logger)
        : IPiotService
    {
        public async Task<InternalCodesResponseDto> CheckCodesAsync(InternalCodesRequestDto request)
        {
            CheckLicense();
            
            PiotCodesResponse response;
            
            try
            {                   
                // Each code is sent in its ToBase64String form. The client block identifies this
                // program through the PmsrInfo that CollectAppInfoInit places in GeneralSettings.
                var piotRequest = new PiotCodesRequest
                {
                    Codes = request.Codes.Select(x => x.Code.ToBase64String()).ToList(),
                    ClientInfo = new PiotClientInfo
                    {
                        Id = ApplicationStaticSettings.PmsrId,
                        Name = generalSettings.PmsrInfo.Name,
                        Version = generalSettings.PmsrInfo.Version,
                        Token = generalSettings.PmsrInfo.Token
                    }
                };
                    
                response = await restService.SendRequest<PiotCodesResponse>(
                    generalSettings.PiotUrl,
                    PiotEndpoints.CodesCheck,
                    piotRequest,
                    method: "POST");
                
            }
            catch (RestException ex)
            {
                // Falls back to the raw exception text when neither error shape below yields a
                // non-empty Message.
                var message = ex.Message;
                
                try
                {
                    // Пытаемся получить v2 код ошибки
                    var errorResponse = JsonConvert.DeserializeObject<PiotErrorResponseV2>(ex.Message);
                    // Throwing here sends a body that parses but has no Message down the same path
                    // as a parse failure, so the v1 shape is tried next.
                    if (string.IsNullOrEmpty(errorResponse?.Message))
                        throw new Exception();

                    message = errorResponse.Message;
                }
                catch
                {
                    try
                    {
                        // Пытаемся получить v1 код ошибки
                        var errorResponse = JsonConvert.DeserializeObject<PiotErrorResponse>(ex.Message);
                        if (string.IsNullOrEmpty(errorResponse?.Message))
                            throw new Exception();

                        message = errorResponse.Message;
                    }
                    catch
                    {
                        // ignore 
                    }
                }

                // Rethrown as a new RestException with the extracted message and the original
                // Code; exceptions other than RestException leave the method as they are.
                throw new RestException(message, ex.Code);
            }
            
            // Only the first entry of CodesResponseInternal supplies the header fields; a null
            // response or an empty list ends in an exception.
            var piotResponse = response?.CodesResponseInternal?.FirstOrDefault();
            
            if (piotResponse == null)
                throw new Exception("CodesResponse is empty!");

            var result = new InternalCodesResponseDto
            {
                RequestId = piotResponse.RequestId,
                RequestTimestamp = piotResponse.RequestTimestamp,
                OfflineMode = piotResponse.IsCheckedOffline,
                Instance = piotResponse.Instance,
                Version = piotResponse.Version
            };

            // Selling prices are copied only for an online check; an offline result keeps what the
            // service returned.
            if (!piotResponse.IsCheckedOffline)
            {
                var sellingPriceCodes = request.Codes.Where(x => x.SellingPrice > 0);
                foreach (var code in sellingPriceCodes)
                {
                    // Matching compares the response Cis with the code as given in the request,
                    // not with its Base64 form. A request code with no match is skipped, and if
                    // several entries share a Cis only the first is updated.
                    var piotCodeResponse = piotResponse.Codes.FirstOrDefault(x=> x.Cis == code.Code);
                    if (piotCodeResponse != null)
                    {
                        piotCodeResponse.SellingMrp = code.SellingPrice;
                    }
                }
            }
            
            // The whole response, including the SellingMrp values just written into its code
            // objects, is handed to AddCodes.
            result.AddCodes(response);
            
            return result;
        }

        /// <summary>
        /// Never throws: any failure, including a null reply, is logged and leaves
        /// CodesRequestTimeout as it was.
        /// </summary>
        public async Task GetStatusAsync()
        {
            logger.LogInformation("Check TS PIOT status..");
            try
            {
                var response = await restService.SendRequest<PiotStatusResponse>(
                    generalSettings.PiotUrl,
                    PiotEndpoints.Status);

                if (response == null)
                    throw new Exception("Status response is empty!");
                
                // With RequestExtraTimeoutMs of 500 the timeout becomes 2000.
                generalSettings.CodesRequestTimeout = 1500 + generalSettings.RequestExtraTimeoutMs;
                logger.LogInformation("Check TS PIOT status.. Ok");
                
            }
            catch (Exception e)
            {
                logger.LogError(e, e.Message);
            }
        }
        private void CheckLicense()
        {
            // States not listed in the switch pass without logging or throwing.
            switch (licenseMonitoring.License.state)
            {
                case LicenseData.State.OK:
                    break;
                case LicenseData.State.INFO:
                case LicenseData.State.WARNING:
                    logger.LogWarning("License state: {StateDescription}", licenseMonitoring.License.stateDescription);
                    break;
                case LicenseData.State.ERROR:
                    throw new LicenseException(licenseMonitoring.License.stateDescription);
            }
        }
    }
}
