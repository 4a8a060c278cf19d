/*
 * Two response envelopes. The plain one holds Data as object, so readers must cast it. The generic
 * one gives Data a type and adds a typed Params value.
 */
namespace BrinoNex.ApiModels
{
    public class ApiResponse
    {
        public string Message { get; set; }
        public bool Valid { get; set; }
        public object Data {get; set;}
    }

    public class ApiResponse<TData, TParams>
    {
        public string Message { get; set; }
        public bool Valid { get; set; }
        public TData Data { get; set; }
        public TParams Params { get; set; }
    }

}
