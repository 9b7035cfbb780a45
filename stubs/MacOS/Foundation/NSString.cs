// Stands for Xamarin.Mac's Foundation.NSString: an immutable string.
using System;

namespace Foundation
{
    public class NSString : NSObject
    {
        readonly string value;

        public NSString(string str)
        {
            value = str;
        }

        public NSString AppendPathComponent(NSString component)
        {
            return new NSString(value.TrimEnd('/') + "/" + component.value.TrimStart('/'));
        }

        public override string ToString()
        {
            return value;
        }

        /// <summary>
        /// The conversions run the other way round from Xamarin.Mac, where string to NSString is
        /// explicit and NSString to string is implicit.
        /// </summary>
        public static implicit operator NSString(string str)
        {
            return str == null ? null : new NSString(str);
        }

        public static explicit operator string(NSString str)
        {
            return str == null ? null : str.value;
        }
    }
}
