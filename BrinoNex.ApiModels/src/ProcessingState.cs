/*
 * States run from New to Completed as 0 to 4; inserting a member renumbers every later one.
 */
namespace BrinoNex.ApiModels
{
    public enum ProcessingState
    {
        New,
        ReadyForProcessing,
        Processing,
        Processed,
        Completed
    }
}
