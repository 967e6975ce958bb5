// Stand-in for Serilog.Sinks.Http, which is not served here: the Http sink that EntryPoint calls.
// It POSTs each batch to requestUri as one JSON array; Serilog's own batching queues and retries.
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;
using Serilog.Formatting.Json;

namespace Serilog.Sinks.Http
{
    public static class HttpSinkExtensions
    {
        // Serilog's queue counts events, not bytes: only null, no limit, is taken here.
        public static LoggerConfiguration Http(
            this LoggerSinkConfiguration sinkConfiguration,
            string requestUri,
            long? queueLimitBytes,
            int logEventsInBatchLimit)
        {
            var options = new BatchingOptions { BatchSizeLimit = logEventsInBatchLimit, QueueLimit = null };
            return sinkConfiguration.Sink(new HttpSink(requestUri), options);
        }
    }

    public class HttpSink : IBatchedLogEventSink
    {
        private static readonly HttpClient Client = new HttpClient();
        private readonly JsonFormatter formatter = new JsonFormatter(renderMessage: true);
        private readonly string requestUri;

        public HttpSink(string requestUri)
        {
            this.requestUri = requestUri;
        }

        public async Task EmitBatchAsync(IReadOnlyCollection<LogEvent> batch)
        {
            var json = new StringWriter();
            var separator = "[";
            foreach (var logEvent in batch)
            {
                json.Write(separator);
                formatter.Format(logEvent, json);
                separator = ",";
            }
            json.Write("]");

            var content = new StringContent(json.ToString(), Encoding.UTF8, "application/json");
            var response = await Client.PostAsync(requestUri, content);
            response.EnsureSuccessStatusCode();
        }

        public Task OnEmptyBatchAsync()
        {
            return Task.CompletedTask;
        }
    }
}
