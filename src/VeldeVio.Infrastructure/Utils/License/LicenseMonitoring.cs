/*
 * Polls a license service on a timer and publishes the resulting license state for readers. Each
 * tick, Monitor asks LicenseManagerClient for the license. On success it saves the response under
 * LicensePath, and on error it loads the last saved copy instead. DecryptAndAnalyze then turns the
 * decrypted expiry date into a state and message. The new LicenseData is swapped in under a write
 * lock, and the License getter returns a clone under a read lock, so the timer thread and callers
 * never touch the same object. The first check starts as soon as the constructor runs.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using VeldeVio.Application.Configuration;
using VeldeVio.Application.Contracts;
using VeldeVio.Application.Models;
using VeldeVio.Infrastructure.Utils.License.Client;
using VeldeVio.Infrastructure.Utils.License.Crypto;
using Microsoft.Extensions.Logging;
using LicenseResponse = VeldeVio.Infrastructure.Utils.License.Api.LicenseResponse;

namespace VeldeVio.Infrastructure.Utils.License
{
	public class LicenseMonitoring : ILicenseMonitoring, IDisposable
	{
		private readonly LicenseManagerClient _licenseManagerClient;
		private readonly Timer _timer;
		private readonly ReaderWriterLockSlim _readerWriterLockSlim;
		private LicenseData _licenseData;
		/// <summary>
		/// Grace period used only for online responses; a license loaded from file gets none.
		/// </summary>
		private const int _graceDays = 3;
		/// <summary>
		/// Display format with a two-digit year; parsing expects the four-digit "dd.MM.yyyy"
		/// instead.
		/// </summary>
		private const string _dateTimeFormat = "dd.MM.yy";
		private readonly ILogger _logger;
		private readonly ConfigurationOptions _configurationOptions;

		public LicenseData License
		{
			get
			{
				// Callers get a clone, so they never share the live instance; before the first
				// check finishes they see ERROR, "License not found".
				_readerWriterLockSlim.EnterReadLock();
				LicenseData result;
				if (_licenseData != null)
					result = (LicenseData)_licenseData.Clone();
				else result = new LicenseData() { state = LicenseData.State.ERROR, stateDescription = "License not found" };
				_readerWriterLockSlim.ExitReadLock();
				return result;
			}
		}

		public LicenseMonitoring(GeneralSettings generalSettings, ConfigurationOptions configurationOptions, ILogger<LicenseMonitoring> logger)
		{
			_logger = logger;
			_configurationOptions = configurationOptions;
			_readerWriterLockSlim = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);
			_licenseManagerClient = new LicenseManagerClient(generalSettings.LicenseServiceUrl, ApplicationStaticSettings.LicenseName, false);
			// A due time of 0 fires Monitor at once on a thread-pool thread; the period is given
			// in milliseconds, so 60 seconds becomes 60000.
			_timer = new Timer(Monitor, null, 0, generalSettings.LicensePollingIntervalSec * 1000);
			_logger.LogDebug("License manager URL: {Url}", generalSettings.LicenseServiceUrl);
		}

		public void Dispose()
		{
			// Stops further Monitor callbacks.
			_timer?.Dispose();
		}

		private void Monitor(object state)
		{
			// Ensures the folder exists on every tick before the response is saved there or loaded
			// from it.
			if (!Directory.Exists(_configurationOptions.LicensePath))
				Directory.CreateDirectory(_configurationOptions.LicensePath);
			_licenseManagerClient.getLicense();
			bool loadedFromFile = false;
			LicenseResponse result;
			// A null LicenseError means the request succeeded. Saving the response is what gives
			// later failed ticks a copy to fall back on.
			if (_licenseManagerClient.LicenseError == null)
			{
				_licenseManagerClient.LicenseResponse?.Save(_configurationOptions.LicensePath, _licenseManagerClient.LicenseName);
				result = _licenseManagerClient.LicenseResponse;
			}
			else
			{
				_logger.LogError("LicenseError: {ErrorDescription}", _licenseManagerClient.LicenseError.errorDescription);
				// If no saved copy can be loaded, result stays null and the state becomes ERROR
				// "License not found".
				LicenseResponse.Load(_configurationOptions.LicensePath, _licenseManagerClient.LicenseName, out result);
				loadedFromFile = true;
			}
			DecryptAndAnalyze(result, loadedFromFile);
		}

		private void DecryptAndAnalyze(LicenseResponse licenseResponse, bool loadedFromFile)
		{
			LicenseData licenseData = new LicenseData();
			if (licenseResponse == null)
			{
				licenseData.state = LicenseData.State.ERROR;
				licenseData.stateDescription = "License not found";
			}
			else
			{
				// The decrypted validTill must match "dd.MM.yyyy" exactly, or ParseExact throws
				// FormatException out of the timer callback.
				DateTime expirationDate = DateTime.ParseExact(Operations.Decrypt(licenseResponse).validTill, "dd.MM.yyyy", CultureInfo.InvariantCulture);
				// Whole days between date-only values: expiry tomorrow gives 1, today gives 0, and
				// yesterday gives -1.
				var deltaDays = (expirationDate - DateTime.Now.Date).Days;
				// The saved copy is judged more strictly: more than 7 days left is only INFO,
				// 0 to 7 is WARNING, and there is no grace after expiry.
				if (loadedFromFile)
				{
					if (deltaDays > 7)
					{
						licenseData.state = LicenseData.State.INFO;
						licenseData.stateDescription = "License server not available. Temporary license valid till " + expirationDate.ToString(_dateTimeFormat);
					}
					else
					{
						if (deltaDays >= 0)
						{ //grace
							licenseData.state = LicenseData.State.WARNING;
							licenseData.stateDescription = "License server not available. Temporary license valid till " + expirationDate.ToString(_dateTimeFormat) + " will expired in " + deltaDays + " days";
						}
						else
						{ //expired
							licenseData.state = LicenseData.State.ERROR;
							licenseData.stateDescription = "License server not available. Temporary license expired. License valid till " + expirationDate.ToString(_dateTimeFormat);
						}
					}
				}
				else
				{
					if (deltaDays < 0)
					{ //expired
						// Online, 1 to 3 days past expiry is WARNING, e.g. -3 is WARNING and -4 is
						// ERROR.
						if (deltaDays < -_graceDays)
						{
							licenseData.state = LicenseData.State.ERROR;
							licenseData.stateDescription = $"License expired. Valid till {expirationDate.ToString(_dateTimeFormat)}";
						}
						else
						{
							licenseData.state = LicenseData.State.WARNING;
							licenseData.stateDescription = $"License expired. Valid till {expirationDate.ToString(_dateTimeFormat)}, grace till {expirationDate.AddDays(_graceDays).ToString(_dateTimeFormat)}";
						}
					}
					else if (deltaDays <= 7)
					{ //near expiration
						licenseData.state = LicenseData.State.INFO;
						licenseData.stateDescription = $"License valid till {expirationDate.ToString(_dateTimeFormat)}";
					}
					else
					{ //valid
						licenseData.state = LicenseData.State.OK;
						licenseData.stateDescription = $"License valid till {expirationDate.ToString(_dateTimeFormat)}";
					}
				}
			}
			_logger.LogDebug("License status: {Status}", licenseData.stateDescription);
			// The whole object is replaced at once, so readers of License see either the old state
			// or the new one, never a mix.
			_readerWriterLockSlim.EnterWriteLock();
			_licenseData = licenseData;
			_readerWriterLockSlim.ExitWriteLock();
		}
	}
}
