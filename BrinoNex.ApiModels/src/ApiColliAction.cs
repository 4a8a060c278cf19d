/*
 * Carries a single flag, ShowTransfer, which is false unless it is set.
 */
namespace BrinoNex.ApiModels
{
    public class ApiColliAction
    {
        public bool ShowTransfer { get; set; }
    }
}
