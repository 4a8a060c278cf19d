/*
 * Holds an id and a name for a branch, with no behaviour beyond storing them.
 */
namespace BrinoNex.ApiModels
{
    public class ApiBranch
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
