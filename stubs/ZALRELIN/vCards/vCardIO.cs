// Stand-in for the maker's ZALRELIN.vCards library (not in the repo): reading and writing .vcf text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace ZALRELIN.vCards
{
    /// <summary>The cards of a .vcf file.</summary>
    public class vCardCollection : List<vCard>
    {
        /// <summary>Adds every card in the file.</summary>
        public void Load(string fileName)
        {
            vCard card = null;
            foreach (string line in Unfold(File.ReadAllLines(fileName)))
            {
                int colon = IndexOfValueColon(line);
                if (colon < 0)
                    continue;
                string[] head = line.Substring(0, colon).Split(';');
                string name = head[0].ToUpperInvariant();
                int dot = name.IndexOf('.');
                if (dot >= 0)
                    name = name.Substring(dot + 1);
                var parameters = head.Skip(1).ToList();
                string raw = line.Substring(colon + 1);
                if (name == "BEGIN" && raw.Trim().Equals("VCARD", StringComparison.OrdinalIgnoreCase))
                {
                    card = new vCard();
                    continue;
                }
                if (card == null)
                    continue;
                if (name == "END")
                {
                    Add(card);
                    card = null;
                    continue;
                }
                if (name == "PHOTO")
                {
                    card.Photos.Add(new vCardPhoto(Convert.FromBase64String(raw.Trim())));
                    continue;
                }
                string value = Decode(raw, parameters);
                string[] parts = SplitValue(value);
                string type = TypeOf(parameters);
                switch (name)
                {
                    case "N":
                        card.FamilyName = Part(parts, 0);
                        card.GivenName = Part(parts, 1);
                        card.AdditionalNames = Part(parts, 2);
                        card.NamePrefix = Part(parts, 3);
                        card.NameSuffix = Part(parts, 4);
                        break;
                    case "FN": card.FormattedName = Unescape(value); break;
                    case "X-DISPLAY-NAME": card.DisplayName = Unescape(value); break;
                    case "X-PHONETIC-LAST-NAME": card.FamilyPronunciation = Unescape(value); break;
                    case "X-PHONETIC-MIDDLE-NAME": card.MiddlePronunciation = Unescape(value); break;
                    case "X-PHONETIC-FIRST-NAME": card.GivenPronunciation = Unescape(value); break;
                    case "UID": card.UniqueId = Unescape(value); break;
                    case "BDAY":
                        DateTime birth;
                        if (DateTime.TryParse(Unescape(value), CultureInfo.InvariantCulture, DateTimeStyles.None, out birth))
                            card.BirthDate = birth;
                        break;
                    case "ADR":
                        card.DeliveryAddresses.Add(new vCardDeliveryAddress
                        {
                            AddressTypeStr = type, Pobox = Part(parts, 0), ExtendedAddress = Part(parts, 1), Street = Part(parts, 2),
                            City = Part(parts, 3), Region = Part(parts, 4), PostalCode = Part(parts, 5), Country = Part(parts, 6),
                        });
                        break;
                    case "ORG":
                        card.Organizations.Add(new vCardOrganization { OrganizationTypeStr = type, Organization = Part(parts, 0), Department = Part(parts, 1) });
                        break;
                    case "TITLE": LastOrganization(card).Title = Unescape(value); break;
                    case "ROLE": LastOrganization(card).Role = Unescape(value); break;
                    case "X-OFFICE": LastOrganization(card).Office = Unescape(value); break;
                    case "TEL": card.Phones.Add(new vCardPhone { PhoneTypeStr = type, FullNumber = Unescape(value) }); break;
                    case "EMAIL": card.EmailAddresses.Add(new vCardEmailAddress { EmailTypeStr = type, Address = Unescape(value) }); break;
                    case "X-IM": card.IMAddresses.Add(new vCardIM { IMTypeStr = type, Account = Unescape(value) }); break;
                    case "URL": card.Websites.Add(new vCardWebsite { WebsiteTypeStr = type, Url = Unescape(value) }); break;
                    case "X-DATE": card.DateEvents.Add(new vCardDateEvent { DateEventTypeStr = type, Date = Unescape(value) }); break;
                    case "NICKNAME": card.Nicknames.AddRange(SplitList(value)); break;
                    case "NOTE": card.Notes.Add(Unescape(value)); break;
                    case "CATEGORIES": card.Categories.AddRange(SplitList(value)); break;
                }
            }
        }

        private static IEnumerable<string> Unfold(string[] lines)
        {
            var current = new StringBuilder();
            bool softBreak = false;
            foreach (string line in lines)
            {
                if (current.Length > 0 && (softBreak || line.StartsWith(" ") || line.StartsWith("\t")))
                {
                    current.Append(softBreak ? line : line.Substring(1));
                }
                else
                {
                    if (current.Length > 0)
                        yield return current.ToString();
                    current.Clear().Append(line);
                }
                // A quoted-printable value that ends in "=" goes on in the next line.
                softBreak = line.EndsWith("=") && current.ToString().ToUpperInvariant().Contains("QUOTED-PRINTABLE");
                if (softBreak)
                    current.Length--;
            }
            if (current.Length > 0)
                yield return current.ToString();
        }

        private static int IndexOfValueColon(string line)
        {
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                if (line[i] == '"')
                    quoted = !quoted;
                else if (line[i] == ':' && !quoted)
                    return i;
            }
            return -1;
        }

        private static string TypeOf(List<string> parameters)
        {
            var types = new List<string>();
            foreach (string p in parameters)
            {
                int eq = p.IndexOf('=');
                if (eq < 0)
                {
                    if (!p.Equals("QUOTED-PRINTABLE", StringComparison.OrdinalIgnoreCase) && !p.StartsWith("CHARSET", StringComparison.OrdinalIgnoreCase))
                        types.Add(p);
                }
                else if (p.Substring(0, eq).Equals("TYPE", StringComparison.OrdinalIgnoreCase))
                {
                    types.Add(p.Substring(eq + 1).Trim('"'));
                }
            }
            return string.Join(",", types);
        }

        /// <summary>Undoes quoted-printable coding (vCard 2.1) in the declared charset.</summary>
        private static string Decode(string raw, List<string> parameters)
        {
            if (!parameters.Any(p => p.ToUpperInvariant().EndsWith("QUOTED-PRINTABLE")))
                return raw;
            string charset = parameters.Where(p => p.StartsWith("CHARSET=", StringComparison.OrdinalIgnoreCase)).Select(p => p.Substring(8)).FirstOrDefault();
            var bytes = new List<byte>();
            for (int i = 0; i < raw.Length; i++)
            {
                if (raw[i] == '=' && i + 2 < raw.Length)
                {
                    bytes.Add(Convert.ToByte(raw.Substring(i + 1, 2), 16));
                    i += 2;
                }
                else
                {
                    bytes.AddRange(Encoding.UTF8.GetBytes(raw[i].ToString()));
                }
            }
            return Encoding.GetEncoding(charset ?? "utf-8").GetString(bytes.ToArray());
        }

        private static string[] SplitValue(string value)
        {
            var parts = new List<string>();
            var part = new StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] == '\\' && i + 1 < value.Length)
                {
                    part.Append(value[i]).Append(value[i + 1]);
                    i++;
                }
                else if (value[i] == ';')
                {
                    parts.Add(Unescape(part.ToString()));
                    part.Clear();
                }
                else
                {
                    part.Append(value[i]);
                }
            }
            parts.Add(Unescape(part.ToString()));
            return parts.ToArray();
        }

        private static IEnumerable<string> SplitList(string value)
        {
            return value.Split(',').Select(s => Unescape(s.Trim())).Where(s => s.Length > 0);
        }

        private static string Part(string[] parts, int index)
        {
            return index < parts.Length ? parts[index] : string.Empty;
        }

        private static vCardOrganization LastOrganization(vCard card)
        {
            if (card.Organizations.Count == 0)
                card.Organizations.Add(new vCardOrganization());
            return card.Organizations[card.Organizations.Count - 1];
        }

        internal static string Unescape(string text)
        {
            var result = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '\\' && i + 1 < text.Length)
                {
                    char next = text[++i];
                    result.Append(next == 'n' || next == 'N' ? '\n' : next);
                }
                else
                {
                    result.Append(text[i]);
                }
            }
            return result.ToString();
        }
    }

    /// <summary>Writes cards as vCard 3.0 text.</summary>
    public class vCardStandardWriter
    {
        public vCardStandardWriter(Encoding encoding)
        {
            Encoding = encoding;
        }

        /// <summary>The encoding the text is meant for (the caller's writer does the encoding).</summary>
        public Encoding Encoding { get; private set; }

        public void Write(vCard card, TextWriter output)
        {
            output.WriteLine("BEGIN:VCARD");
            output.WriteLine("VERSION:3.0");
            Line(output, "N", null, card.FamilyName, card.GivenName, card.AdditionalNames, card.NamePrefix, card.NameSuffix);
            Line(output, "FN", null, string.IsNullOrEmpty(card.FormattedName) ? card.DisplayName : card.FormattedName);
            Line(output, "X-DISPLAY-NAME", null, card.DisplayName);
            Line(output, "X-PHONETIC-LAST-NAME", null, card.FamilyPronunciation);
            Line(output, "X-PHONETIC-MIDDLE-NAME", null, card.MiddlePronunciation);
            Line(output, "X-PHONETIC-FIRST-NAME", null, card.GivenPronunciation);
            string[] nicknames = card.Nicknames.Where(n => !string.IsNullOrEmpty(n)).ToArray();
            if (nicknames.Length > 0)
                output.WriteLine("NICKNAME:" + string.Join(",", nicknames.Select(Escape)));
            if (card.BirthDate.HasValue)
                output.WriteLine("BDAY:" + card.BirthDate.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            foreach (vCardDeliveryAddress a in card.DeliveryAddresses)
                Line(output, "ADR", a.AddressTypeStr, a.Pobox, a.ExtendedAddress, a.Street, a.City, a.Region, a.PostalCode, a.Country);
            foreach (vCardOrganization o in card.Organizations)
            {
                Line(output, "ORG", o.OrganizationTypeStr, o.Organization, o.Department);
                Line(output, "TITLE", null, o.Title);
                Line(output, "ROLE", null, o.Role);
                Line(output, "X-OFFICE", null, o.Office);
            }
            foreach (vCardPhone p in card.Phones)
                Line(output, "TEL", p.PhoneTypeStr, p.FullNumber);
            foreach (vCardEmailAddress e in card.EmailAddresses)
                Line(output, "EMAIL", e.EmailTypeStr, e.Address);
            foreach (vCardIM im in card.IMAddresses)
                Line(output, "X-IM", im.IMTypeStr, im.Account);
            foreach (vCardWebsite w in card.Websites)
                Line(output, "URL", w.WebsiteTypeStr, w.Url);
            foreach (vCardDateEvent d in card.DateEvents)
                Line(output, "X-DATE", d.DateEventTypeStr, d.Date);
            foreach (vCardNote n in card.Notes)
                Line(output, "NOTE", null, n.Text);
            if (card.Categories.Count > 0)
                output.WriteLine("CATEGORIES:" + string.Join(",", card.Categories.Select(Escape)));
            Line(output, "UID", null, card.UniqueId);
            foreach (vCardPhoto photo in card.Photos)
                output.WriteLine("PHOTO;ENCODING=b:" + Convert.ToBase64String(photo.GetBytes()));
            output.WriteLine("END:VCARD");
        }

        /// <summary>Writes one property; a property whose parts are all empty is left out.</summary>
        private static void Line(TextWriter output, string name, string type, params string[] parts)
        {
            if (parts.All(string.IsNullOrEmpty))
                return;
            string head = string.IsNullOrEmpty(type) ? name : name + ";TYPE=\"" + type.Replace("\"", "'") + "\"";
            output.WriteLine(head + ":" + string.Join(";", parts.Select(p => Escape(p ?? string.Empty))));
        }

        private static string Escape(string text)
        {
            return text.Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,").Replace("\r\n", "\\n").Replace("\n", "\\n");
        }
    }
}
