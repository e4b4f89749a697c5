/*
 * Relative API paths for the code-check and info endpoints.
 */
namespace VeldeVio.Infrastructure.Utils.StaticData
{
	public class PiotEndpoints
	{
		public static readonly string CodesCheck = "api/v2/codes/check";
		public static readonly string Status = "api/v1/info";
	}
}
