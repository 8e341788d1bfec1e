// Stand-in of Xamarin.Mobile (Xamarin.Contacts, Xamarin.Media, Xamarin.Geolocation) for Droid's
// DroidPlatform: called members only. The phone has no contacts, camera, photo gallery or GPS fix:
// the address book is empty, and taking or picking a photo and locating are cancelled.
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Contacts
{
    public class Email
    {
        public string Address { get; set; }
    }

    public class Phone
    {
        public string Number { get; set; }
    }

    public class Contact
    {
        public string Id { get; set; }
        public string DisplayName { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public IEnumerable<Email> Emails { get; set; } = new List<Email>();
        public IEnumerable<Phone> Phones { get; set; } = new List<Phone>();
    }

    public class AddressBook : IEnumerable<Contact>
    {
        /// <summary>
        /// Never filled, so no contacts are enumerated, unlike Xamarin.Mobile, which reads the
        /// device's address book.
        /// </summary>
        readonly List<Contact> contacts = new List<Contact>();

        public AddressBook(Android.Content.Context context) { }

        public Task<bool> RequestPermission() => Task.FromResult(true);

        public IEnumerator<Contact> GetEnumerator() => contacts.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Xamarin.Media
{
    public class StoreCameraMediaOptions
    {
        public string Name { get; set; }
        public string Directory { get; set; }
    }

    public class MediaFile
    {
        public string Path { get; set; }
    }

    public class MediaPicker
    {
        public MediaPicker(Android.Content.Context context) { }

        /// <summary>
        /// Cancelled at once, opening no camera; Xamarin.Mobile cancels only if the user backs out.
        /// </summary>
        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Task.FromCanceled<MediaFile>(new System.Threading.CancellationToken(true));

        public Task<MediaFile> PickPhotoAsync() => Task.FromCanceled<MediaFile>(new System.Threading.CancellationToken(true));
    }
}

namespace Xamarin.Geolocation
{
    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class Geolocator
    {
        public Geolocator(Android.Content.Context context) { }

        public double DesiredAccuracy { get; set; }

        /// <summary>
        /// Cancelled at once, timeout ignored; the real Geolocator reports the device's position.
        /// </summary>
        public Task<Position> GetPositionAsync(int timeout) => Task.FromCanceled<Position>(new System.Threading.CancellationToken(true));
    }
}
