/*
 * Serialises an object to indented JSON once, at construction, into a private memory stream, and
 * serves those bytes as application/json HTTP content.
 */
#region

using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;

#endregion

namespace TalsaTix.SalesForce.Api.Client.Core.Utils
{
    internal class AuthJsonContent : HttpContent
    {
        private readonly MemoryStream _stream = new MemoryStream();

        public AuthJsonContent(object value)
        {
            Headers.ContentType = new MediaTypeHeaderValue("application/json");

            var jw = new JsonTextWriter(new StreamWriter(_stream)) { Formatting = Formatting.Indented };
            var serializer = new JsonSerializer();
            serializer.Serialize(jw, value);
            jw.Flush();
            // Rewinding is needed because the writer left the position at the end; otherwise
            // SerializeToStreamAsync would copy an empty body.
            _stream.Position = 0;
        }

        protected override Task SerializeToStreamAsync(Stream stream, TransportContext context)
        {
            return _stream.CopyToAsync(stream);
        }

        protected override bool TryComputeLength(out long length)
        {
            // Reporting a known length lets the body be sent with a Content-Length header.
            length = _stream.Length;
            return true;
        }
    }
}
