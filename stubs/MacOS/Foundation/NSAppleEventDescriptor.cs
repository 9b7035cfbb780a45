// Stands for Xamarin.Mac's Foundation.NSAppleEventDescriptor: only the empty descriptor is used.
namespace Foundation
{
    public class NSAppleEventDescriptor : NSObject
    {
        public static NSAppleEventDescriptor NullDescriptor { get; } = new NSAppleEventDescriptor();
    }
}
