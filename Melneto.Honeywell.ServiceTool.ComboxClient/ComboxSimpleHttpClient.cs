/*
 * Sends Combox HTTP requests with a fresh HttpClient per call and maps failures to Combox
 * exceptions. The two GET entry points poll: they resend the same URL every 150 ms while the
 * parsed reply says the device is busy. Polling stops on a non-busy reply, a null reply or
 * cancellation. The POST helpers send multipart content once, with longer timeouts, and return
 * either the success flag, the raw body stream or the body text. HttpClient reports both timeouts
 * and cancellations as TaskCanceledException, and both are turned into
 * ComboxCommunicationTimeoutException.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Exceptions;
using Melneto.Honeywell.ServiceTool.ComboxClient.Model.Messages;
using Melneto.Honeywell.ServiceTool.ComboxClient.Model.Responses;
using Newtonsoft.Json;

namespace Melneto.Honeywell.ServiceTool.ComboxClient
{
    internal static class ComboxSimpleHttpClient
    {
        /// <summary>
        /// Timeouts are in milliseconds: 15 s for ordinary GETs, 30 s for POSTs, and 5 min for the
        /// file transfer that returns a stream.
        /// </summary>
        private const double ResponseTimeout = 15000.0;
        private const double PostRequestTimeout = 30000.0;
        private const double FileTransferTimeout = 300000.0;
        private const int DelayBetweenRepeatedRequest = 150;

        public static async Task<ComboxResponseMessage> ProcessGetRequest(string url, CancellationToken cancellationToken = default)
        {
            ComboxResponseMessage response = null;

            try
            {
                while (!cancellationToken.IsCancellationRequested)
                {
                    response = await SendGetHttpRequest(url, cancellationToken);

                    // A null reply ends polling and is returned as is. If the token is already
                    // cancelled before the first send, the loop never runs and null is returned
                    // too.
                    if (response == null || cancellationToken.IsCancellationRequested)
                    {
                        break;
                    }

                    // A missing CommandResult or a null Busy flag does not count as not busy, so
                    // such replies keep the loop going.
                    if (response.CommandResult?.Busy == false)
                    {
                        break;
                    }

                    // Cancellation during this wait throws TaskCanceledException, which the catch
                    // below reports as a timeout.
                    await Task.Delay(DelayBetweenRepeatedRequest, cancellationToken);
                }
            }
            catch (TaskCanceledException)
            {
                throw new ComboxCommunicationTimeoutException($"Request cancelled");
            }
            catch (ComboxCommunicationException)
            {
                // Combox exceptions raised by the send helpers pass through unwrapped, so callers
                // see their original type and message.
                throw;
            }
            catch (Exception exception) when (exception is not ComboxCommunicationException)
            {
                throw new ComboxCommunicationException("Combox communication error", exception);
            }

            return response;
        }

        /// <summary>
        /// Uses the same polling and error mapping as ProcessGetRequest, but parses the reply with
        /// a typed data payload.
        /// </summary>
        public static async Task<ComboxResponseDataMessage<T>> ProcessGetDataRequest<T>(string url, CancellationToken cancellationToken = default) where T : ResponseDataBase, new()
        {
            ComboxResponseDataMessage<T> response = null;

            try
            {
                while (!cancellationToken.IsCancellationRequested)
                {
                    response = await SendGetHttpRequest<T>(url, cancellationToken);

                    if (response == null || cancellationToken.IsCancellationRequested)
                    {
                        break;
                    }

                    if (response.CommandResult?.Busy == false)
                    {
                        break;
                    }

                    await Task.Delay(DelayBetweenRepeatedRequest, cancellationToken);
                }
            }
            catch (TaskCanceledException)
            {
                throw new ComboxCommunicationTimeoutException($"Request cancelled");
            }
            catch (ComboxCommunicationException)
            {
                throw;
            }
            catch (Exception exception) when (exception is not ComboxCommunicationException)
            {
                throw new ComboxCommunicationException("Combox communication error", exception);
            }

            return response;
        }

        public static async Task<bool> ProcessPostRequest(string url, MultipartFormDataContent content, CancellationToken cancellationToken = default)
        {
            return await SendPostHttpRequest(url, content, cancellationToken);
        }

        public static async Task<Stream> ProcessPostRequestWithResponse(string url, MultipartFormDataContent content, CancellationToken cancellationToken = default)
        {
            // There is no try block here, so HTTP and cancellation errors reach the caller
            // unwrapped. The body stream is returned whatever the status code.
            using var httpClient = CreateHttpClient();
            httpClient.Timeout = TimeSpan.FromMilliseconds(FileTransferTimeout);

            var httpResponse = await httpClient.PostAsync(url, content, cancellationToken);
            return await httpResponse.Content.ReadAsStreamAsync();
        }

        /// <summary>
        /// Reads the whole reply body as text within 30 s. The status code is not checked, so an
        /// error body is returned as text too.
        /// </summary>
        public static async Task<string> PostReadStringFromStreamAsync(string url, MultipartFormDataContent content, CancellationToken cancellationToken = default)
        {
            string stringResult = null;

            try
            {
                using var httpClient = CreateHttpClient();
                httpClient.Timeout = TimeSpan.FromMilliseconds(PostRequestTimeout);

                var httpResponse = await httpClient.PostAsync(url, content, cancellationToken);
                var responseStream = await httpResponse.Content.ReadAsStreamAsync();
                var streamReader = new StreamReader(responseStream);
                stringResult = await streamReader.ReadToEndAsync();
            }
            catch (TaskCanceledException)
            {
                throw new ComboxCommunicationTimeoutException("Request timeout");
            }
            catch (Exception e)
            {
                throw new ComboxCommunicationException("Combox communication error", e);
            }

            return stringResult;
        }

        private static async Task<ComboxResponseMessage> SendGetHttpRequest(string url, CancellationToken cancellationToken = default)
        {
            try
            {
                using var httpClient = CreateHttpClient();
                var httpResponse = await httpClient.GetAsync(url, cancellationToken);
                // The status code is not checked and any body goes to Deserialize. Its
                // ComboxCommunicationDeserializeException is caught by the general catch below and
                // wrapped as the inner exception of a ComboxCommunicationException.
                var json = await httpResponse.Content.ReadAsStringAsync();

                return Deserialize<ComboxResponseMessage>(json);
            }
            catch (TaskCanceledException)
            {
                throw new ComboxCommunicationTimeoutException($"Request timeout");
            }
            catch (Exception exception)
            {
                throw new ComboxCommunicationException("Combox communication error", exception);
            }
        }

        private static async Task<ComboxResponseDataMessage<T>> SendGetHttpRequest<T>(string url, CancellationToken cancellationToken = default) where T: ResponseDataBase, new()
        {
            try
            {
                using var httpClient = CreateHttpClient();
                var httpResponse = await httpClient.GetAsync(url, cancellationToken);
                var json = await httpResponse.Content.ReadAsStringAsync();
                return Deserialize<ComboxResponseDataMessage<T>>(json);
            }
            catch (TaskCanceledException)
            {
                throw new ComboxCommunicationTimeoutException("Request timeout");
            }
            catch (Exception exception)
            {
                throw new ComboxCommunicationException("Combox communication error", exception);
            }
        }

        private static async Task<bool> SendPostHttpRequest(string url, MultipartFormDataContent content, CancellationToken cancellationToken = default)
        {
            try
            {
                using var httpClient = CreateHttpClient();
                httpClient.Timeout = TimeSpan.FromMilliseconds(PostRequestTimeout);

                var httpResponse = await httpClient.PostAsync(url, content, cancellationToken);
                // Only a non-success status code gives false; transport failures and timeouts
                // throw instead.
                return httpResponse.IsSuccessStatusCode;
            }
            catch (TaskCanceledException)
            {
                throw new ComboxCommunicationTimeoutException("Request timeout");
            }
            catch (Exception exception)
            {
                throw new ComboxCommunicationException("Combox communication error", exception);
            }
        }

        /// <summary>
        /// Any Newtonsoft.Json failure is rethrown as ComboxCommunicationDeserializeException
        /// naming the target type. A body that deserializes to nothing gives null, which ends the
        /// polling loops.
        /// </summary>
        private static T Deserialize<T>(string json) where T : ComboxResponseMessage
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(json);
            }
            catch (Exception exception)
            {
                throw new ComboxCommunicationDeserializeException($"Combox response data<{typeof(T)}> deserialization error", exception);
            }
        }

        private static HttpClient CreateHttpClient()
        {
            // Each caller disposes its own client. Callers that need another timeout set it right
            // after creation, because HttpClient rejects Timeout changes once a request has been
            // sent.
            return new HttpClient(new HttpClientHandler()) {Timeout = TimeSpan.FromMilliseconds(ResponseTimeout)};
        }
    }
}
