// Stand-in for the maker's ZALRELIN.vCards library (not in the repo): contact cards (.vcf), read
// and written as vCard 3.0 text (vCard 2.1 files, with quoted-printable values, are read too).
using System;
using System.Collections.Generic;

namespace ZALRELIN.vCards
{
    [Flags]
    public enum vCardPhoneTypes
    {
        Default = 0,
        Bbs = 1,
        Car = 2,
        Cellular = 4,
        Fax = 8,
        Home = 16,
        Isdn = 32,
        MessagingService = 64,
        Modem = 128,
        Pager = 256,
        Preferred = 512,
        Video = 1024,
        Voice = 2048,
        Work = 4096,
        Other = 8192,
        CustomCellular = 16384,
        CustomWorkFax = 32768,
    }

    public enum vCardIMType
    {
        Other,
        Custom,
        AIM,
        MSN,
        Yahoo,
        Skype,
        QQ,
        GoogleTalk,
        ICQ,
        Jabber,
    }

    public enum vCardWebsiteTypes
    {
        Other,
        Home,
        HomePage,
        Work,
        Blog,
        Profile,
        Ftp,
    }

    public enum vCardDateEventType
    {
        Other,
        Birthday,
        Anniversary,
    }

    /// <summary>Parses a type label (an enum name, or vCard TYPE words such as "WORK,FAX").</summary>
    internal static class TypeLabel
    {
        public static T Parse<T>(string label, T fallback) where T : struct
        {
            if (string.IsNullOrEmpty(label))
                return fallback;
            T value;
            if (Enum.TryParse(label.Replace(" ", string.Empty), true, out value))
                return value;
            return fallback;
        }

        public static vCardPhoneTypes ParsePhone(string label)
        {
            if (string.IsNullOrEmpty(label))
                return vCardPhoneTypes.Default;
            vCardPhoneTypes value;
            if (Enum.TryParse(label.Replace(" ", string.Empty), true, out value))
                return value;
            vCardPhoneTypes result = vCardPhoneTypes.Default;
            foreach (string word in label.Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                switch (word.ToUpperInvariant())
                {
                    case "CELL": case "MOBILE": result |= vCardPhoneTypes.Cellular; break;
                    case "WORK": result |= vCardPhoneTypes.Work; break;
                    case "HOME": result |= vCardPhoneTypes.Home; break;
                    case "FAX": result |= vCardPhoneTypes.Fax; break;
                    case "PAGER": result |= vCardPhoneTypes.Pager; break;
                    case "BBS": result |= vCardPhoneTypes.Bbs; break;
                    case "CAR": result |= vCardPhoneTypes.Car; break;
                    case "ISDN": result |= vCardPhoneTypes.Isdn; break;
                    case "MSG": result |= vCardPhoneTypes.MessagingService; break;
                    case "MODEM": result |= vCardPhoneTypes.Modem; break;
                    case "PREF": result |= vCardPhoneTypes.Preferred; break;
                    case "VIDEO": result |= vCardPhoneTypes.Video; break;
                    case "VOICE": result |= vCardPhoneTypes.Voice; break;
                    default: return vCardPhoneTypes.Other;
                }
            }
            return result;
        }
    }

    public class vCardDeliveryAddress
    {
        public string AddressTypeStr { get; set; }
        public string Pobox { get; set; }
        public string ExtendedAddress { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string Region { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
    }

    public class vCardOrganization
    {
        public string OrganizationTypeStr { get; set; }
        public string Organization { get; set; }
        public string Department { get; set; }
        public string Title { get; set; }
        public string Office { get; set; }
        public string Role { get; set; }
    }

    public class vCardPhone
    {
        /// <summary>The type label as written in the card (or given by the caller).</summary>
        public string PhoneTypeStr { get; set; }
        public string FullNumber { get; set; }

        public vCardPhoneTypes PhoneType
        {
            get { return TypeLabel.ParsePhone(PhoneTypeStr); }
            set { PhoneTypeStr = value.ToString(); }
        }
    }

    public class vCardIM
    {
        public string IMTypeStr { get; set; }
        public string Account { get; set; }

        public vCardIMType IMType
        {
            get { return TypeLabel.Parse(IMTypeStr, vCardIMType.Other); }
            set { IMTypeStr = value.ToString(); }
        }
    }

    public class vCardEmailAddress
    {
        public string EmailTypeStr { get; set; }
        public string Address { get; set; }
    }

    public class vCardWebsite
    {
        public string WebsiteTypeStr { get; set; }
        public string Url { get; set; }

        public vCardWebsiteTypes WebsiteType
        {
            get { return TypeLabel.Parse(WebsiteTypeStr, vCardWebsiteTypes.Other); }
            set { WebsiteTypeStr = value.ToString(); }
        }
    }

    public class vCardDateEvent
    {
        public string DateEventTypeStr { get; set; }
        public string Date { get; set; }

        public vCardDateEventType DateEventType
        {
            get { return TypeLabel.Parse(DateEventTypeStr, vCardDateEventType.Other); }
            set { DateEventTypeStr = value.ToString(); }
        }
    }

    public class vCardNote
    {
        public vCardNote(string text)
        {
            Text = text;
        }

        public string Text { get; set; }
    }

    public class vCardNoteCollection : List<vCardNote>
    {
        public void Add(string text)
        {
            Add(new vCardNote(text));
        }
    }

    public class vCardPhoto
    {
        private readonly byte[] data;

        public vCardPhoto(byte[] data)
        {
            this.data = data;
        }

        public byte[] GetBytes()
        {
            return data;
        }
    }

    /// <summary>One contact card.</summary>
    public class vCard
    {
        public vCard()
        {
            FamilyName = GivenName = AdditionalNames = string.Empty;
            DeliveryAddresses = new List<vCardDeliveryAddress>();
            Organizations = new List<vCardOrganization>();
            Phones = new List<vCardPhone>();
            IMAddresses = new List<vCardIM>();
            EmailAddresses = new List<vCardEmailAddress>();
            Websites = new List<vCardWebsite>();
            DateEvents = new List<vCardDateEvent>();
            Nicknames = new List<string>();
            Notes = new vCardNoteCollection();
            Categories = new List<string>();
            Photos = new List<vCardPhoto>();
        }

        public string FamilyName { get; set; }
        public string GivenName { get; set; }
        public string AdditionalNames { get; set; }
        public string NamePrefix { get; set; }
        public string NameSuffix { get; set; }
        public string DisplayName { get; set; }
        public string FormattedName { get; set; }
        public string FamilyPronunciation { get; set; }
        public string MiddlePronunciation { get; set; }
        public string GivenPronunciation { get; set; }
        public string UniqueId { get; set; }
        public DateTime? BirthDate { get; set; }
        public List<vCardDeliveryAddress> DeliveryAddresses { get; private set; }
        public List<vCardOrganization> Organizations { get; private set; }
        public List<vCardPhone> Phones { get; private set; }
        public List<vCardIM> IMAddresses { get; private set; }
        public List<vCardEmailAddress> EmailAddresses { get; private set; }
        public List<vCardWebsite> Websites { get; private set; }
        public List<vCardDateEvent> DateEvents { get; private set; }
        public List<string> Nicknames { get; private set; }
        public vCardNoteCollection Notes { get; private set; }
        public List<string> Categories { get; private set; }
        public List<vCardPhoto> Photos { get; private set; }
    }
}
