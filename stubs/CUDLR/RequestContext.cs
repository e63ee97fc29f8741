/*
 * Stand-in for CUDLR's request context: what a route writes as its answer.
 */
using System.Text;

namespace CUDLR
{
    public class RequestContext
    {
        public readonly Response Response = new Response();
    }

    public class Response
    {
        internal readonly StringBuilder Body = new StringBuilder();
        internal string ContentType = "text/plain";
        internal int StatusCode = 200;

        public void WriteString(string text, string contentType)
        {
            Body.Append(text);
            ContentType = contentType;
        }
    }
}
