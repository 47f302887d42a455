/*
 * Buffers a JSON body in a private memory stream at construction and replays it when the content
 * is sent, reporting the buffered size as its length. The internal constructor serialises an
 * object as indented JSON; the protected one writes a ready-made string as is, for derived types.
 */
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace TalsaTix.SalesForce.Api.Client.Core.Utils
{
    internal class ServiceJsonContent : HttpContent
    {
        private readonly MemoryStream _stream = new MemoryStream();

        internal ServiceJsonContent(object value)
        {
            Headers.ContentType = new MediaTypeHeaderValue("application/json");

            var jw = new JsonTextWriter(new StreamWriter(_stream)) {Formatting = Formatting.Indented};
            var serializer = new JsonSerializer();
            serializer.Serialize(jw, value);
            jw.Flush();
            _stream.Position = 0;
        }

        protected ServiceJsonContent(string content)
        {
            Headers.ContentType = new MediaTypeHeaderValue("application/json");
           
            // A StreamWriter made from a stream alone encodes UTF-8 without a byte-order mark, so
            // the body is exactly the string's UTF-8 bytes.
            var jw = new StreamWriter(_stream) { };
            jw.Write(content);
            jw.Flush();
            _stream.Position = 0;
        }
        protected override Task SerializeToStreamAsync(Stream stream, TransportContext context)
        {
            return _stream.CopyToAsync(stream);
        }

        protected override bool TryComputeLength(out long length)
        {
            length = _stream.Length;
            return true;
        }
    }
}
