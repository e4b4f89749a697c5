/*
 * Exception type for license problems that carries only a message.
 */
namespace VeldeVio.Application.Exceptions
{
    public class LicenseException : System.Exception
    {
        public LicenseException(string message) : base(message)
        {
        }
    }
}
