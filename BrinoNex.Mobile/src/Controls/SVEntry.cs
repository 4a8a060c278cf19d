using Xamarin.Forms;

namespace BrinoNex.Mobile.Controls
{
    /// <summary>
    /// The scanner entry: the scanner types its code and ends it with Enter, which raises
    /// Completed. It starts empty.
    /// </summary>
    public class SVEntry : Entry
    {
        public SVEntry()
        {
            Text = string.Empty;
        }

        public void InvokeComplete()
        {
            SendCompleted();
        }
    }
}
