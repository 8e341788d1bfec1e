/*
 * Checks the Android platform service on the phone set up by CalendarViewTests.OnPhone. Adding an
 * address-book contact must record one operation on raw_contacts and then one name row on data,
 * and sending an email must open a single SEND intent with the recipient and subject.
 */
using System.Linq;
using Garledor.Core.Models;
using Garledor.Droid.Dependencies;
using NORRERA.Tests.Framework;
using Xunit;

namespace NORRERA.Tests.Droid
{
    public class DroidPlatformTests
    {
        [Fact]
        public void A_contact_gets_one_name_row_with_whichever_names_it_has()
        {
            CalendarViewTests.OnPhone(() =>
            {
                var resolver = Xamarin.Forms.Forms.Context.ContentResolver;
                var platform = new DroidPlatform();
                foreach (var (first, last) in new[] { ("Rosa", null), (null, "Díaz"), ("Rosa", "Díaz") })
                {
                    // Applied keeps every operation the resolver has received, so it is emptied on
                    // each pass to compare only this contact's two.
                    resolver.Applied.Clear();
                    Assert.True(platform.AddAddressBookContact(new AddressBookContact { FirstName = first, LastName = last }).Result);
                    Assert.Equal(new[] { "content://com.android.contacts/raw_contacts", "content://com.android.contacts/data" }, resolver.Applied.Select(o => o.Uri.ToString()));
                    var name = resolver.Applied[1].Values;
                    // A name that is not given is expected as null in its column, so the first two
                    // passes check that each half is written alone.
                    Assert.Equal(("vnd.android.cursor.item/name", first, last), (name["mimetype"], name["data2"], name["data3"]));
                }
            });
        }

        [Fact]
        public void An_email_is_addressed_to_its_recipient()
        {
            CalendarViewTests.OnPhone(() =>
            {
                global::Phone.Current.OpenedUris.Clear();
                new DroidPlatform().SendEmail("secretaria@colegio.example", "Consulta");
                Assert.Equal("android.intent.action.SEND  message/rfc822 android.intent.extra.EMAIL=[secretaria@colegio.example] android.intent.extra.SUBJECT=Consulta", global::Phone.Current.OpenedUris.Single());
            });
        }
    }
}
