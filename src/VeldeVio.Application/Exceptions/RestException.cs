/*
 * Exception that keeps the HTTP status code with the message, so callers can react to the status.
 */
using System;
using System.Net;

namespace VeldeVio.Application.Exceptions
{
    public class RestException : Exception
    {
        public HttpStatusCode Code { get; }

        public RestException(string message, HttpStatusCode code) : base(message)
        {
            Code = code;
        }
    }
}
