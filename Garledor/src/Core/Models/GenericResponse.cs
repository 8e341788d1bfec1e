/*
 * Wraps a result model together with its HTTP status code and a message.
 */
using Garledor.Core.Models;
using System.Net;

namespace Garledor.Core.Models
{
    public class GenericResponse<T>
    {
        public T Model { get; set; }
        public HttpStatusCode Status { get; set; }
        public string Message { get; set; }
    }
}
