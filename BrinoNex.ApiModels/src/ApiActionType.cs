/*
 * Four action kinds, numbered 0 to 3 in declaration order; reordering them changes their values.
 */
namespace BrinoNex.ApiModels
{
    public enum ApiActionType
    {
        Pick,
        PickWithMessage,
        PrepareForTransfer,
        Transfer
    }
}
