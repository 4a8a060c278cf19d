/*
 * Reply that carries a validity flag, a colli count and a message.
 */
namespace BrinoNex.ApiModels
{
    public class ApiLoadResponse
    {
        public bool Valid { get; set; }
        public int Colli { get; set; }
        public string Message {get; set;}
    }
}
