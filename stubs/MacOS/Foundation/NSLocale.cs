// Stands for Xamarin.Mac's Foundation.NSLocale: the user's preferred languages.
// On Linux they come from LANGUAGE (a colon-separated list) or else LC_ALL / LC_MESSAGES / LANG, as tags like
// "en-US" or "zh-Hans-CN".
using System;
using System.Collections.Generic;

namespace Foundation
{
    public class NSLocale : NSObject
    {
        public static string[] PreferredLanguages
        {
            get
            {
                string list = Environment.GetEnvironmentVariable("LANGUAGE");
                foreach (string variable in new string[] { "LC_ALL", "LC_MESSAGES", "LANG" })
                {
                    if (string.IsNullOrEmpty(list))
                        list = Environment.GetEnvironmentVariable(variable);
                }
                List<string> languages = new List<string>();
                foreach (string item in (list ?? "").Split(':'))
                {
                    string tag = item.Split('.', '@')[0];
                    if (tag.Length == 0 || tag == "C" || tag == "POSIX")
                        continue;
                    tag = tag.Replace('_', '-');
                    if (tag == "zh-CN" || tag == "zh-SG")
                        tag = "zh-Hans-" + tag.Substring(3);
                    else if (tag == "zh-TW" || tag == "zh-HK")
                        tag = "zh-Hant-" + tag.Substring(3);
                    languages.Add(tag);
                }
                return languages.ToArray();
            }
        }
    }
}
