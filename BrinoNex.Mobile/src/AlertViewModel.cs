/*
 * Pairs an alert title and message; the constructor takes title first, both remain settable.
 */
using System;

namespace BrinoNex.Mobile
{
    public class AlertViewModel
    {
        public AlertViewModel(String title, string message)
        {
            Message = message;
            Title = title;
        }

        public string Title {  get; set; }
        public string Message {  get; set; }
    }
}
