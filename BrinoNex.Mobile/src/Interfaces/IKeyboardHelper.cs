namespace BrinoNex.Mobile.Interfaces
{
    /// <summary>
    /// The device's soft keyboard, registered in the DependencyService by the platform.
    /// </summary>
    public interface IKeyboardHelper
    {
        void ShowKeyboard();
        void HideKeyboard();
    }
}
