// Stand-in for the maker's Syromex.Forms library (not in the repo): the running program.
using System.Windows.Forms;

namespace Syromex.Forms
{
    public static class SimpleApplication
    {
        public static string ProductName
        {
            get { return Application.ProductName; }
        }

        public static void Exit()
        {
            Application.Exit();
        }
    }
}
