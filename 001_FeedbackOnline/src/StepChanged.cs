/*
 * Declares a callback signature taking a sender and a BaseEventArgs.
 */
namespace FeedbackOnline
{
    public delegate void StepChanged(object sender, BaseEventArgs e);
}
