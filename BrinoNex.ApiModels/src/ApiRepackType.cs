/*
 * Repack kinds; None is 0, so an unset ApiRepackType field reads as None.
 */
namespace BrinoNex.ApiModels
{
    public enum ApiRepackType
    {
        None,
        Colli,
        Netto,
        Bruto
    }
}
