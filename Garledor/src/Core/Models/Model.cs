/*
 * Lets derived models assign a property's backing field through SetField, which raises
 * PropertyChanged with the calling property's name only when the new value differs from the stored
 * one.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Garledor.Core.Models
{
    /// <summary>
    /// Base of the models: raises PropertyChanged when SetField changes a value.
    /// </summary>
    public class Model : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            // The default comparer treats two nulls as equal, so no event is raised and false is
            // returned.
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            return true;
        }
    }
}
