/*
 * Turns a Request description into an HTTP call and wraps every outcome in a Response.
 * ProcessRequestAsync picks the base address for the request's service and appends the version and
 * route. It then dispatches on the method to the matching API helper, passing the body only for
 * Post and Put. Any exception, including a service or method with no case, goes through
 * HandleExceptionAsync, so callers receive a failed Response instead of an exception.
 */
using Caffeine.Runtime.Core.Utilities;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Caffeine.Services
{
    public static class Adapter
    {
        /// <summary>
        /// Logs the failure and returns a Response with a null Result, so Success is false and
        /// Value is the type's default, such as null for reference types.
        /// </summary>
        public static Task<Response<TResponse>> HandleExceptionAsync<TRequest, TResponse>(Exception e, Request<TRequest, TResponse> request)
        {
            Console.WriteLine($"Auth adapter request {request.GetType().Name} excepted with the following details: {e.Message}");
            return Task.FromResult(new Response<TResponse> { Exception = e, Result = null, Value = default(TResponse) });
        }

        public static async Task<Response<TResponse>> ProcessRequestAsync<TRequest, TResponse> (Request<TRequest, TResponse> request)
        {
            try
            {

                string serviceURI;
                // Most services read their base address from Config.URIs; the Config service uses
                // a fixed address.
                switch (request.Service)
                {

                    case Request<TRequest, TResponse>.ServiceType.AI:
                        serviceURI = Runtime.Core.Config.Config.URIs.AIURI;
                        break;
                    case Request<TRequest, TResponse>.ServiceType.Analytics:
                        serviceURI = Runtime.Core.Config.Config.URIs.AnalyticURI;
                        break;
                    case Request<TRequest, TResponse>.ServiceType.Assessments:
                        serviceURI = Runtime.Core.Config.Config.URIs.AssessmentURI;
                        break;
                    case Request<TRequest, TResponse>.ServiceType.Auth:
                        serviceURI = Runtime.Core.Config.Config.URIs.AuthURI;
                        break;
                    case Request<TRequest, TResponse>.ServiceType.Config:
                        serviceURI = "https://config.api.service.example";
                        break;
                    case Request<TRequest, TResponse>.ServiceType.Content:
                        serviceURI = Runtime.Core.Config.Config.URIs.ContentURI;
                        break;
                    case Request<TRequest, TResponse>.ServiceType.Heatmaps:
                        serviceURI = Runtime.Core.Config.Config.URIs.HeatmapURI;
                        break;
                    case Request<TRequest, TResponse>.ServiceType.Multiplayer:
                        serviceURI = Runtime.Core.Config.Config.URIs.MultiplayerURI;
                        break;
                    case Request<TRequest, TResponse>.ServiceType.Transfers:
                        serviceURI = Runtime.Core.Config.Config.URIs.TransferURI;
                        break;
                    default:
                        // An enum value with no case ends up here, and the catch below turns it
                        // into a failed Response.
                        throw new ArgumentOutOfRangeException();
                }

                // With base B, Version v2 and Route "/items", the address is B/api/v2/items. The
                // enum name is inserted as written, so routes must begin with a slash.
                var uri = $"{serviceURI}/api/{request.Version}{request.Route}";
                
                Response<TResponse> response;
                // Both authentication values are passed through unchanged to the API helpers.
                switch (request.Method)
                {
                    case Request<TRequest, TResponse>.RequestType.Delete:
                        response = await API.AdapterDeleteAsync<TResponse>(uri, request.RequiresAuthentication, request.Authentication);
                        break;
                    case Request<TRequest, TResponse>.RequestType.Get:
                        response = await API.AdapterGetAsync<TResponse>(uri, request.RequiresAuthentication, request.Authentication);
                        break;
                    case Request<TRequest, TResponse>.RequestType.Post:
                        response = await API.AdapterPostAsync<TResponse>(uri, request.Body, request.RequiresAuthentication, request.Authentication);
                        break;
                    case Request<TRequest, TResponse>.RequestType.Put:
                        response = await API.AdapterPutAsync<TResponse>(uri, request.Body, request.RequiresAuthentication, request.Authentication);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                return response;
            }
            catch(Exception e)
            {
                return (await HandleExceptionAsync(e, request));
            }
        }
    }
}
