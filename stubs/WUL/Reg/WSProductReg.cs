// Stands for WUL.Reg.WSProductReg, the UI library's legacy product-registration store. It holds no registration:
// no key, setting or file makes it report registered, so the program's licence and trial checks stay in force.
namespace WUL.Reg
{
    public static class WSProductReg
    {
        // Chooses the compatible store location; there is no stored registration in either.
        public static bool CompatibleRegStore { get; set; }

        public static bool Registered
        {
            get { return false; }
        }

        // The registered e-mail; none without a registration.
        public static string Email
        {
            get { return null; }
        }

        // Opens the store for the product; the key numbers are not interpreted and nothing is registered by them.
        public static void Init(uint keyn, uint keyd, string defaultGuid, int tryDays)
        {
        }
    }
}
