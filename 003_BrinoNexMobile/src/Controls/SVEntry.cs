using Xamarin.Forms;

namespace BrinoNex.Mobile.Controls
{
    /// <summary>
    /// The scanner entry: the scanner types its code and ends it with Enter, which raises
    /// Completed.
    /// </summary>
    public class SVEntry : Entry
    {
        public void InvokeComplete()
        {
            SendCompleted();
        }
    }
}
