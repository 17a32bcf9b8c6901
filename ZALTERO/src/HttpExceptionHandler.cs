/*
 * Logs failures from the Google APIs HTTP client through the shared pipe logger. Both thrown
 * exceptions and unsuccessful responses are logged, and both always return false, so nothing is
 * reported as handled.
 */
using System;
using System.Threading.Tasks;
using Google.Apis.Http;

namespace ZALTERO
{
    class HttpExceptionHandler : IHttpExceptionHandler, IHttpUnsuccessfulResponseHandler
    {
        //Exception
        public Task<bool> HandleExceptionAsync(HandleExceptionArgs args)
        {
            Logger2Pipe.GetInstance().Write_WARN(args.Exception, this);
            return Task.FromResult(false);
        }

        //HTTP
        public Task<bool> HandleResponseAsync(HandleUnsuccessfulResponseArgs args)
        {
            // The warning text is the content object's ToString text followed by the status code
            // name, e.g. ", NotFound".
            string message = args.Response.Content.ToString() + ", " + args.Response.StatusCode.ToString();
            Logger2Pipe.GetInstance().Write_WARN(message, this);
            return Task.FromResult(false);
        }
    }
}
