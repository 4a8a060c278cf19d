using BrinoNex.ApiModels;
using BrinoNex.Mobile.Caches;

namespace BrinoNex.Mobile.Repositories
{
    public static class LocationRepository
    {
        /// <summary>
        /// The cached location whose Number or BarCode is the text, else null.
        /// </summary>
        public static ApiLocation Find(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            return LocationCache.Instance.Locations.Find(x => text.Equals(x.Number) || text.Equals(x.BarCode));
        }
    }
}
