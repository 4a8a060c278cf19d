/*
 * Holds a printer id, its name and a template string.
 */
namespace BrinoNex.ApiModels
{
    public class ApiPrinter
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Template { get; set; }
    }
}
