/*
 * JSON reply models for the feedback service's token and storage-credential requests, read with
 * Newtonsoft.Json, plus EventArgs wrappers that carry a parsed reply to callbacks.
 */
using System;
using System.Reflection;
using Newtonsoft.Json;

namespace SymeLio
{
    [Obfuscation]
    public class OSS
    {
        public int code;
        public string msg;
        [JsonProperty(PropertyName = "data")]
        public OSSData data;
    }
    [Obfuscation]
    public class OSSData
    {
        public string bucket;
        public string region;
        public string upload_dir;
        public string access_key_id;
        public string access_key_secret;
        public string security_token;
    }
    /// <summary>
    /// Target of the token reply in GetUserAccessToken; callbacks receive it through
    /// UserTokenEventArgs.
    /// </summary>
    [Obfuscation]
    public class UserTokenInfo
    {
        public long code;
        public string msg;
        public TokenData data;
    }

    [Obfuscation]
    public class Token
    {
        public int code;
        [JsonProperty(PropertyName = "data")]
        public TokenData data;
        public string msg;
    }
    [Obfuscation]
    public class TokenData
    {
        public string access_token;
        /// <summary>
        /// Read as seconds: the age check multiplies it by 1000 before comparing with elapsed
        /// TickCount milliseconds.
        /// </summary>
        public long expires_in;
        public string scope;
        public string token_type;
    }


    [Obfuscation]
    public class UserTokenEventArgs : EventArgs
    {
        private UserTokenInfo tokenData;

        public UserTokenEventArgs(UserTokenInfo tokenData)
        {
            this.tokenData = tokenData;
        }
        public UserTokenInfo UserTokenData { get { return tokenData; } }
    }
    [Obfuscation]
    public class AliSTSEventArgs : EventArgs
    {
        private AliSTSInfo aliSTSInfo;

        public AliSTSEventArgs(AliSTSInfo aliSTSInfo)
        {
            this.aliSTSInfo = aliSTSInfo;
        }
        /// <summary>
        /// Returns the AliSTSInfo given to the constructor.
        /// </summary>
        public AliSTSInfo UserTokenData { get { return aliSTSInfo; } }
    }
    [Obfuscation]
    public class AliSTSInfo
    {
        public long code;
        public string msg;
        public AliSTSData data;
    }
    /// <summary>
    /// SubmitTicketData uses upload_dir as the prefix of the attachment's object key, records
    /// region and bucket on the ticket, and passes the key id, secret and security token to the
    /// upload helper.
    /// </summary>
    [Obfuscation]
    public class AliSTSData
    {
        public string bucket;
        public string region;
        public string upload_dir;
        public string access_key_id;
        public string access_key_secret;
        public string security_token;
    }
}
