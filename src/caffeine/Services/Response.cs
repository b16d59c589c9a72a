/*
 * Holds an HTTP call's reply, any caught exception and the parsed value; Success needs a reply
 * with a 200–299 status.
 */
using System;
using System.Net.Http;

namespace Caffeine.Services
{
    public class Response<T>
    {
        public virtual bool Success => Result != null && Result.IsSuccessStatusCode;
        public HttpResponseMessage Result { get; set; }
        public Exception Exception { get; set; }
        public T Value { get; set; }
    }
}
