using System.Linq;

namespace BrinoNex.Mobile.Helpers
{
    public static class InputHelper
    {
        /// <summary>
        /// Turns a scanned pallet code into the 18-digit SSCC the server knows: with or without the
        /// "00" identifier, in GS1 brackets such as "(00)", with spaces or control characters.
        /// Anything that is no pallet code gives "".
        /// </summary>
        public static string CheckPalletInput(string text)
        {
            var code = StripChars(text ?? "").Replace("(", "").Replace(")", "");
            if (code.Length >= 20 && code.StartsWith("00"))
            {
                code = code.Substring(2, 18);
            }
            return code.Length == 18 && code.All(char.IsDigit) ? code : "";
        }

        /// <summary>
        /// Removes what a scanner adds to a label code: whitespace and control characters such as
        /// GS.
        /// </summary>
        public static string StripChars(string text)
        {
            return new string((text ?? "").Where(c => !char.IsWhiteSpace(c) && !char.IsControl(c)).ToArray());
        }
    }
}
