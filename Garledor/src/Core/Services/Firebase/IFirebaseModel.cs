/*
 * Firebase model that carries a string key and raises property-change notifications.
 */
using System.ComponentModel;

namespace Garledor.Core.Services.Firebase
{
    public interface IFirebaseModel : INotifyPropertyChanged
    {
        string KeyId { get; set; }
    }
}
