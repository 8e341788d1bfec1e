/*
 * Carries out device tasks for the shared code on Android: contacts, camera and gallery photos,
 * files and downloads, location, screen size, and calls, email and SMS. Most members reach the
 * device through the static GarledorActivity.Instance or AppContext, or through Forms.Context. The
 * photo methods hand each picked or taken image to SaveImage, which uses Scale to shrink it.
 * SaveImage then rotates the image to match its EXIF tag and writes it to one fixed file. Its
 * path, or null if the write fails, goes to the caller's callback.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Locations;
using Android.Net;
using Android.OS;
using Android.Widget;
using Java.Interop;
using Java.IO;
using Garledor.Core.Dependencies;
using Garledor.Core.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(Garledor.Droid.Dependencies.DroidPlatform))]
namespace Garledor.Droid.Dependencies
{
    public class DroidPlatform : IPlatform
    {
        private Intent currentIntent;


        /// <summary>
        /// Drops the directory and extension, so "images/logo.png" looks up the drawable named
        /// "logo". The drawable must be a BitmapDrawable, and it is re-encoded as PNG bytes.
        /// </summary>
        public byte[] GetBytesFromImage(string filename)
        {
            filename = System.IO.Path.GetFileNameWithoutExtension(filename);

            int resourceId = GarledorActivity.Instance.Resources.GetIdentifier(filename, "drawable", GarledorActivity.Instance.PackageName);
            Bitmap bitmap = ((BitmapDrawable)GarledorActivity.Instance.Resources.GetDrawable(resourceId)).Bitmap;
            MemoryStream ms = new MemoryStream();

            bitmap.Compress(Bitmap.CompressFormat.Png, 100, ms);

            return ms.ToArray();
        }

        public void ChangeScreenOrientation(ScreenOrientation screenOrientation)
        {
            // Any other orientation value leaves the current setting unchanged.
            if(screenOrientation == ScreenOrientation.Landscape)
                GarledorActivity.Instance.RequestedOrientation = Android.Content.PM.ScreenOrientation.Landscape;
            else if (screenOrientation == ScreenOrientation.Portrait)
                GarledorActivity.Instance.RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;
        }

        /// <summary>
        /// The method has no await, so it runs synchronously. It builds one batch: a raw contact
        /// row first, then one data row each for the name, first phone, first email and first
        /// organization, where these are present.
        /// </summary>
        public async Task<bool> AddAddressBookContact(AddressBookContact contact)
        {
            var script = new List<ContentProviderOperation>();

            // A null account type and name make a local contact that is not tied to a sync
            // account.
            var op = ContentProviderOperation.NewInsert(Android.Provider.ContactsContract.RawContacts.ContentUri);
            op.WithValue("account_type", null);
            op.WithValue("account_name", null);
            script.Add(op.Build());

            // One name row holds the last name (data3) and the first name (data2), whichever of
            // them is set.
            if(!string.IsNullOrEmpty(contact.LastName) || !string.IsNullOrEmpty(contact.FirstName)) 
            {
                op = ContentProviderOperation.NewInsert(Android.Provider.ContactsContract.Data.ContentUri);
                // Back-reference index 0 fills raw_contact_id with the id produced by the first
                // operation in the batch. That operation must stay first.
                op.WithValueBackReference("raw_contact_id", 0);
                op.WithValue("mimetype", "vnd.android.cursor.item/name");
                op.WithValue("data3", contact.LastName);
                op.WithValue("data2", contact.FirstName);
                script.Add(op.Build());
            }

            if (contact.Phones != null && !string.IsNullOrEmpty(contact.Phones.FirstOrDefault()?.Number)) 
            {
                op = ContentProviderOperation.NewInsert(Android.Provider.ContactsContract.Data.ContentUri);
                op.WithValueBackReference("raw_contact_id", 0);
                op.WithValue("mimetype", "vnd.android.cursor.item/phone_v2");
                op.WithValue("data1", contact.Phones.FirstOrDefault().Number);
                // Type 0 is the custom type, so data3 is shown as the label. The email and
                // organization rows below use the same pair.
                op.WithValue("data2", 0);
                op.WithValue("data3", "Mobile"); 
                script.Add(op.Build());
            }

            if(contact.Emails != null && !string.IsNullOrEmpty(contact.Emails.FirstOrDefault()?.Address)) 
            {
                op = ContentProviderOperation.NewInsert(Android.Provider.ContactsContract.Data.ContentUri);
                op.WithValueBackReference("raw_contact_id", 0);
                op.WithValue("mimetype", "vnd.android.cursor.item/email_v2");
                op.WithValue("data1", contact.Emails.FirstOrDefault().Address);
                op.WithValue("data2", 0);
                op.WithValue("data3", "Work"); 
                script.Add(op.Build());
            }

            if (contact.Organizations != null && !string.IsNullOrEmpty(contact.Organizations.FirstOrDefault()?.Name)) {
                op = ContentProviderOperation.NewInsert(Android.Provider.ContactsContract.Data.ContentUri);
                op.WithValueBackReference("raw_contact_id", 0);
                op.WithValue("mimetype", "vnd.android.cursor.item/organization");
                op.WithValue("data1", contact.Organizations.FirstOrDefault().Name);
                op.WithValue("data2", 0);
                op.WithValue("data3", "Work");
                script.Add(op.Build());
            }

            // ApplyBatch inserts all the rows together. Any exception gives false and nothing
            // else.
            try 
            {
                Xamarin.Forms.Forms.Context.ContentResolver.ApplyBatch(Android.Provider.ContactsContract.Authority, script);
                return true;
            } catch(Exception) 
            {
                return false;
            }
        }

        /// <summary>
        /// The permission request is awaited with a continuation on the caller's synchronization
        /// context, so the callback runs there. If permission is refused, the callback is never
        /// invoked. Exceptions from the request or the copy reach the await and are only logged.
        /// </summary>
        public async Task GetAddressBook(Action<AddressBook> callback)
        {
            try {
                var addressBook = new Xamarin.Contacts.AddressBook(GarledorActivity.Instance);

                await addressBook.RequestPermission().ContinueWith(
                    (t) => {
                        if (!t.Result) {
                            Console.WriteLine("Permission denied by user or manifest");
                            return;
                        }

                        List<AddressBookContact> contacts = new List<AddressBookContact>();
                        // Copies each device contact into the core model. This covers its display
                        // name, its names and id, and all of its email addresses and phone
                        // numbers.
                        foreach (var contact in addressBook) {
                            var current = new AddressBookContact();

                            current.DisplayName = contact.DisplayName;

                            current.Emails = new List<AddressBookEmail>();
                            foreach (var email in contact.Emails) {
                                var contactEmail = new AddressBookEmail();
                                contactEmail.Address = email.Address;
                                current.Emails.Add(contactEmail);
                            }
                            current.FirstName = contact.FirstName;
                            current.Id = contact.Id;
                            current.LastName = contact.LastName;
                            current.MiddleName = contact.MiddleName;

                            current.Phones = new List<AddressBookPhone>();
                            foreach (var phone in contact.Phones) {
                                var contactPhone = new AddressBookPhone();
                                contactPhone.Number = phone.Number;
                                current.Phones.Add(contactPhone);
                            }
                            contacts.Add(current);
                        }

                        var addressBookObj = new AddressBook() {
                            Contacts = contacts
                        };

                        callback.Invoke(addressBookObj);
                    },
                    TaskScheduler.FromCurrentSynchronizationContext()
                );
            } catch (Exception e) {
                Console.WriteLine(e.Message);
            }
        }

        public byte[] ReadBytes(string file)
        {
            try {

                if (file.StartsWith("http://") || file.StartsWith("https://"))
                {
                    using WebClient wc = new WebClient();
                    byte[] data;
                    try {
                        data = wc.DownloadData(file);
                    } catch (Exception) {
                        data = null;
                    }

                    return data;
                }

                return System.IO.File.ReadAllBytes(file);
            } catch(Exception) {
                return new byte[] { };
            }
        }

        /// <summary>
        /// The camera is asked to store its capture as Photos/photo.jpg. The capture is then passed
        /// through SaveImage on the caller's context. A cancelled capture never invokes the
        /// callback. A failed capture throws through the await and is logged.
        /// </summary>
        public async Task TakePhoto(Action<string> callback)
        {
            try {
                var photo = new Xamarin.Media.MediaPicker(Xamarin.Forms.Forms.Context);
                var photoOptions = new Xamarin.Media.StoreCameraMediaOptions();
                photoOptions.Name = "photo.jpg";
                photoOptions.Directory = "Photos";

                await photo.TakePhotoAsync(photoOptions).ContinueWith(
                    (t) => {
                        if (t.Status != TaskStatus.Canceled) {
                            string returnedFile = SaveImage(t.Result.Path);
                            callback.Invoke(returnedFile);
                        }
                    },
                    TaskScheduler.FromCurrentSynchronizationContext()    // provides the context
                );
            }
            catch (Exception e) {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Works like TakePhoto but picks from the gallery. With no try block, failures reach the
        /// caller.
        /// </summary>
        public async Task PickPhoto(Action<string> callback)
        {
            var photo = new Xamarin.Media.MediaPicker(Xamarin.Forms.Forms.Context);
            await photo.PickPhotoAsync().ContinueWith(
                (t) => {
                    if (t.Status != TaskStatus.Canceled) {
                        string returnedFile = SaveImage(t.Result.Path);
                        callback.Invoke(returnedFile);
                    }
                },
                TaskScheduler.FromCurrentSynchronizationContext()    // provides the context
            );
        }
        /// <summary>
        /// Reduces the image with Scale, then rotates it to the EXIF orientation. It writes the
        /// result as JPEG quality 95 to photo.jpg in the Personal folder. Every call overwrites the
        /// same file.
        /// </summary>
        string SaveImage(string imagePath)
        {
            Bitmap myBitmap;

            
            myBitmap = Scale(imagePath, 200, 200);
            
            
            Matrix mtx = new Matrix();

            //Rotate image
            var exif = new Android.Media.ExifInterface(imagePath);
            // The orientation is read from the source file, because the decoded bitmap carries no
            // EXIF data.
            var orientation = exif.GetAttribute(Android.Media.ExifInterface.TagOrientation);

            // Values 3, 6 and 8 rotate by 180, 90 and 270 degrees. Mirrored values 2, 4, 5 and 7,
            // and a missing tag (null), are left as they are. Any other value is rotated 90
            // degrees.
            switch (orientation)
            {

                case "3":
                    mtx.PreRotate(180);
                    myBitmap = Bitmap.CreateBitmap(myBitmap, 0, 0, myBitmap.Width, myBitmap.Height, mtx, false);
                    mtx.Dispose();
                    mtx = null;
                    break;
                case "6":
                    mtx.PreRotate(90);
                    myBitmap = Bitmap.CreateBitmap(myBitmap, 0, 0, myBitmap.Width, myBitmap.Height, mtx, false);
                    mtx.Dispose();
                    mtx = null;
                    break;
                case "8":
                    mtx.PreRotate(270);
                    myBitmap = Bitmap.CreateBitmap(myBitmap, 0, 0, myBitmap.Width, myBitmap.Height, mtx, false);
                    mtx.Dispose();
                    mtx = null;
                    break;
                case null:
                case "0":
                    //No rotation needed
                    break;
                case "1":
                    //No rotation needed
                    break;
                case "2":
                    //No rotation needed
                    break;
                case "4":
                    break;
                case "5":
                    break;
                case "7":
                    break;
                default:
                    mtx.PreRotate(90);
                    myBitmap = Bitmap.CreateBitmap(myBitmap, 0, 0, myBitmap.Width, myBitmap.Height, mtx, false);
                    mtx.Dispose();
                    mtx = null;
                    break;

            }
            //Save Image to local storage

            var sdCardPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            var photoPath = System.IO.Path.Combine(sdCardPath, "photo.jpg");
            try
            {

                // photoPath is already absolute, so Combine returns photoPath itself.
                string filePath = System.IO.Path.Combine(sdCardPath, photoPath);
                if (System.IO.File.Exists(filePath)) {
                    // An existing file is truncated and rewritten. Otherwise CreateNew makes it.
                    using (var os = new FileStream(filePath, FileMode.Create)) {
                        myBitmap.Compress(Bitmap.CompressFormat.Jpeg, 95, os);
                        return photoPath;
                    }
                }

                using (var os = new FileStream(filePath, FileMode.CreateNew))
                {
                    myBitmap.Compress(Bitmap.CompressFormat.Jpeg, 95, os);
                }
                return photoPath;
            }
            catch (Java.IO.FileNotFoundException)
            {
                Console.WriteLine("FILENOTFOUND");
            }
            catch (Java.IO.IOException)
            {
                Console.WriteLine("IOEXCEPTION");
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
          
            // No photo when it could not be written; callers treat null as none chosen.
            return null;
        }

        /// <summary>
        /// First decodes only the bounds, then decodes the pixels with a sample size taken from the
        /// shorter side. For example, a 4000x3000 file with a 200x200 target has width above
        /// height, so the scale is 3000 / 200 = 15. Integer division truncates the factor.
        /// </summary>
        public Bitmap Scale(string fileName, int width, int height)
        { 
            BitmapFactory.Options o = new BitmapFactory.Options();
            o.InJustDecodeBounds = true;
            BitmapFactory.DecodeFile(fileName, o);
            var scale = 1;
            if (o.OutHeight > height || o.OutWidth > width)
            {
                scale = o.OutWidth > o.OutHeight ? o.OutHeight / height : o.OutWidth / width;
            }
            o.InSampleSize = scale;
            o.InJustDecodeBounds = false;

             return BitmapFactory.DecodeFile(fileName, o);
        }

        /// <summary>
        /// Waits for a single position fix. The result has "Latitude" and "Longitude" keys when a
        /// fix arrives. Any failure is logged and gives an empty dictionary, so callers must check
        /// for the keys.
        /// </summary>
        public async Task<Dictionary<string, double>> GetCurrentLocation()
        {
            try {
                var locator = new Xamarin.Geolocation.Geolocator(Xamarin.Forms.Forms.Context) {
                    DesiredAccuracy = 1000
                };

                var position = await locator.GetPositionAsync(100000);

                var coordinates = new Dictionary<string, double>();
                coordinates.Add("Latitude", position.Latitude);
                coordinates.Add("Longitude", position.Longitude);

                return coordinates;
            } catch(Exception e) {
                Console.WriteLine(e.Message);
                return new Dictionary<string, double>();
            }
        }            

        /// <summary>
        /// Gives the default display's size in density-independent units, under the keys "width"
        /// and "height".
        /// </summary>
        public Dictionary<string, float> ScreenMeasures()
        {
            var windowManager = GarledorActivity.AppContext.GetSystemService(Context.WindowService).JavaCast<Android.Views.IWindowManager>();
            var display = windowManager.DefaultDisplay;

            var width = ConvertPixelsToDp(display.Width);
            var height = ConvertPixelsToDp(display.Height);

            var container = new Dictionary<string, float>
            {
                { "width", width },
                { "height", height }
            };

            return container;
        }

        /// <summary>
        /// Divides pixels by the display density and truncates, so 1080 px at density 2.625 gives
        /// 411.
        /// </summary>
        private int ConvertPixelsToDp(float pixelValue)
        {
            return (int)(pixelValue / GarledorActivity.AppContext.Resources.DisplayMetrics.Density);
        }

        public void DialNumber(string number)
        {
            // ActionCall places the call straight away rather than opening the dialer. On Android
            // this needs the CALL_PHONE permission.
            var intent = new Intent(Intent.ActionCall);
            intent.SetData(Android.Net.Uri.Parse(string.Format("tel:{0}", number)));
            GarledorActivity.AppContext.StartActivity(intent);
        }

        public void SendEmail(string email, string title)
        {
            var intent = new Intent(Intent.ActionSend);

            // The message/rfc822 type limits the choice to apps that handle email.
            intent.SetType("message/rfc822");
            // ExtraEmail takes the recipients as an array of addresses.
            intent.PutExtra(Android.Content.Intent.ExtraEmail, new[] { email });
            intent.PutExtra(Android.Content.Intent.ExtraSubject, title);

            GarledorActivity.AppContext.StartActivity(intent);
        }

        public void SendSms(string numberContact) 
        {
            // ActionSendto with an sms: URI opens a messaging app addressed to the number, without
            // sending anything.
            var intent = new Intent(Intent.ActionSendto);
            intent.SetData(Android.Net.Uri.Parse(string.Format("sms:{0}", numberContact)));

            GarledorActivity.AppContext.StartActivity(intent);
        }

        public string GetVersion()
        {
            var context = Xamarin.Forms.Forms.Context;

            // Returns the versionName from the package manifest.
            return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;
        }

        public bool IsMarshmallowOrHigher()
        {
            // BuildVersionCodes.M is API level 23.
            if(Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                return true;
            }
            return false;
        }

        public bool CheckGpsOn()
        {
            LocationManager locationManager = (LocationManager)Xamarin.Forms.Forms.Context.GetSystemService(Context.LocationService);
            // Only the GPS provider is checked, so network-based location does not count as on.
            return locationManager.IsProviderEnabled(LocationManager.GpsProvider);
        }

        public async Task OpenSettings()
        {
            // Opens the system location settings. The method returns at once and does not wait for
            // the user to come back.
            Intent settingsIntent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);
            Xamarin.Forms.Forms.Context.StartActivity(settingsIntent);
        }
    }
}
