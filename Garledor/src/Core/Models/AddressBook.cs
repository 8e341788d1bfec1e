/*
 * Plain data holders for a device's contacts: a list of contacts, each with its name parts and
 * lists of phone numbers, email addresses and organisation names. No member sets a default, so any
 * list left unset stays null.
 */
using System.Collections.Generic;

namespace Garledor.Core.Models
{
    /// <summary>
    /// The device's contacts, as IPlatform.GetAddressBook hands them over.
    /// </summary>
    public class AddressBook
    {
        public List<AddressBookContact> Contacts { get; set; }
    }

    public class AddressBookContact
    {
        public string Id { get; set; }
        public string DisplayName { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public List<AddressBookPhone> Phones { get; set; }
        public List<AddressBookEmail> Emails { get; set; }
        public List<AddressBookOrganization> Organizations { get; set; }
    }

    public class AddressBookPhone
    {
        public string Number { get; set; }
    }

    public class AddressBookEmail
    {
        public string Address { get; set; }
    }

    public class AddressBookOrganization
    {
        public string Name { get; set; }
    }
}
