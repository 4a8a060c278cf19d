/*
 * Carries a software keyboard height as event data; the height cannot change after construction.
 */
using System;
namespace BrinoNex.Mobile.Interfaces
{
    public class SoftwareKeyboardEventArgs : EventArgs
    {
        public SoftwareKeyboardEventArgs (int keyboardheight)
        {
            KeyboardHeight = keyboardheight;
        } 
        public int KeyboardHeight { get; private set; }
    }
}
