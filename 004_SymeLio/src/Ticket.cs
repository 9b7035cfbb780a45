/*
 * Defines the JSON shape of a support ticket. Ticket holds the text fields, product data,
 * attachment records, custom fields and metadata, and it nests a Via object whose Source records
 * the product as sender and "api" as the target channel. Public field names become the JSON keys
 * unchanged. The constructors fill every field except ticket_form_id, which is set afterwards and
 * otherwise stays 0.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System.Reflection;

namespace SymeLio
{
    [Obfuscation]
    public class Ticket
    {
        public string title;
        public string contents;
        public string email;
        public string name;
        public long ticket_form_id;
        public int product_id;
        public string product_version;
        /// <summary>
        /// Lists and metadata start empty, so they serialize as [] and {} rather than null.
        /// </summary>
        public List<Attachment> attachment = new List<Attachment>();
        public List<Custom_field> custom_fields = new List<Custom_field>();
        public Dictionary<string, string> metadata = new Dictionary<string, string>();
        public Via via;

        public Ticket(string title, string contents, string email, string name, int productId, string proudctVersion)
        {
            this.title = title;
            this.contents = contents;
            this.email = email;
            this.name = name;
            this.product_id = productId;
            this.product_version = proudctVersion;

            // Product id and version are also copied into via, so they appear twice in the JSON:
            // at top level and under via.source.from.
            via = new Via(productId,proudctVersion);
        }
        public void SetTicket_form_id(long ticket_form_id) {
            this.ticket_form_id = ticket_form_id;
        }

        public void AddAttachment(string path, string file_name, long file_size, string file_type, string host, string region, string bucket) {
            attachment.Add(new Attachment(path, file_name, file_size, file_type, host, region, bucket));
        }

        public void AddAttachment(Attachment item)
        {
            attachment.Add(item);
        }

        public void AddCustom_field(long id, string value)
        {
            custom_fields.Add(new Custom_field(id, value));
        }

        public void AddCustom_field(Custom_field item)
        {
            custom_fields.Add(item);
        }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this, new JsonSerializerSettings() { StringEscapeHandling = StringEscapeHandling.EscapeNonAscii });
        }
    }

    [Obfuscation]
    public class Attachment {
        public string path;
        public string file_name;
        public long file_size;
        public string file_type;
        public string host;
        public string region;
        public string bucket;

        public Attachment(string path, string file_name, long file_size,
            string file_type, string host, string region, string bucket){
                this.path = path;
                this.file_name = file_name;
                this.file_size = file_size;
                this.file_type = file_type;
                this.host = host;
                this.region = region;
                this.bucket = bucket;
        }
    }

    [Obfuscation]
    public class Custom_field {
        public long id;
        public string value;

        public Custom_field(long id, string value)
        {
            this.id = id;
            this.value = value;
        }
    }

    [Obfuscation]
    public class Via
    {
        public string platform;
        public string channel;
        public Source source;

        /// <summary>
        /// The defaults give platform "syromex" and channel "client"; Ticket passes only the
        /// product values.
        /// </summary>
        public Via(int product_id, string product_version, string platform = "syromex", string channel = "client")
        {
            this.platform = platform;
            this.channel = channel;

            source = new Source(product_id, product_version);
        }
    }

    [Obfuscation]
    public class Source
    {
        public From from;
        public To to;


        public Source(int product_id, string product_version)
        {
            from = new From(product_id, product_version);
            // The target channel is always "api".
            to = new To("api");
        }
    }

    [Obfuscation]
    public class From
    {
        public int product_id;
        public string product_version;

        public From(int product_id, string product_version)
        {
            this.product_id = product_id;
            this.product_version = product_version;
        }
    }

    [Obfuscation]
    public class To
    {
        public string channel;

        public To(string channel)
        {
            this.channel = channel;
        }
    }
}
