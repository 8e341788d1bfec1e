/*
 * Device services that shared code reaches through one interface: contacts, photos, location,
 * screen size, dialing, email, SMS, app version, screen orientation, GPS state and settings.
 */
using Garledor.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Garledor.Core.Dependencies
{
    /// <summary>
    /// Orientation values passed to ChangeScreenOrientation.
    /// </summary>
    public enum ScreenOrientation
    {
        Landscape, Portrait
    }
    public interface IPlatform
    {
        Task<bool> AddAddressBookContact(AddressBookContact contact);
        Task GetAddressBook(System.Action<AddressBook> callback);
        byte[] ReadBytes(string file);
        /// <summary>
        /// Both photo methods deliver their string result through the callback instead of the
        /// returned Task.
        /// </summary>
        Task TakePhoto(System.Action<string> callback);
        Task PickPhoto(System.Action<string> callback);
        Task<System.Collections.Generic.Dictionary<string, double>> GetCurrentLocation();
        Dictionary<string,float> ScreenMeasures();
        void DialNumber(string number);
        void SendEmail(string email,string title);
        void SendSms(string numberContact);
        string GetVersion();
        void ChangeScreenOrientation(ScreenOrientation screenOrientation);
        bool CheckGpsOn();
        Task OpenSettings();
    }
}
