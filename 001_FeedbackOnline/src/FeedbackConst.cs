/*
 * Custom window message numbers shared with the controlling process: a handle announcement, then
 * show, hide, close and reset requests.
 */
using System.Windows.Forms;
using System.Web;

namespace FeedbackOnline
{
  public class FeedbackConst
  {
    public const int Fb_Window_Handle = 2024;
    public const int Fb_Show_Feedback_Handle = 2025;
    public const int Fb_Hide_Feedback_Handle = 2026;
    public const int Fb_Close_Feedback_Handle = 2027;
    public const int Fb_Reset_Feedback_Handle = 2028;
  }
}
