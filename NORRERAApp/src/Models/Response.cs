/*
 * Base for typed server responses; a subclass picks Result's JSON key by overriding it.
 */
using Garledor.Core.Models;

namespace NORRERA.App.Models
{
    public abstract class Response<T> : Model
    {
        public abstract T Result { get; set; }
    }
}
