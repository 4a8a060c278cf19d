namespace BrinoNex.Mobile.Common
{
    public static class Extensions
    {
        /// <summary>
        /// Inkorterar strängen så att aldrig mer än x tecken visas på skärmen
        /// </summary>
        /// <param name="text"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string Shorten(this string text, int length = 18)
        {
            if (!string.IsNullOrWhiteSpace(text) && text.Length > length)
            {
                text = text.Substring(0, length) + "...";
            }

            return text;

        }

    }
}
