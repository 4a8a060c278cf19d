// Stand-in for the app's REST server: one route for each service method the app calls.
// Start: dotnet run -- --urls http://127.0.0.1:PORT
using BrinoNex.Api;
using BrinoNex.ApiModels;

var app = Server.Build(args, Store.Load());
app.Run();

namespace BrinoNex.Api
{
    public static class Server
    {
        public static WebApplication Build(string[] args, Store store)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.ClearProviders();
            var app = builder.Build();
            var api = app.MapGroup("/api").AddEndpointFilter(async (context, next) =>
            {
                lock (store)
                {
                    return next(context).AsTask().GetAwaiter().GetResult();
                }
            });

            api.MapGet("/available", () => "yes");
            api.MapGet("/locations", (int branchId) => store.Locations(branchId));
            api.MapGet("/printers", () => store.Printers);
            api.MapPost("/printers/{id}/labels", (int id, string sscc = "") => store.PrintLabel(id, sscc) ? Results.Ok(true) : Results.BadRequest(false));
            api.MapGet("/locations/last", (string sscc = "") => Results.Json(store.Location(store.Pallet(sscc)?.Location_Id ?? 0)));
            api.MapPost("/unitmovements", (ApiUnitMovement movement) => store.Move(movement) ? "true" : "false");
            api.MapGet("/sscc", (string sscc = "") => store.Info(sscc));
            api.MapPost("/sscc/waitlist", (string sscc = "") => store.SetOnList(sscc));
            api.MapGet("/tickets", (ApiTicketType type) => store.TicketsOfType(type));
            api.MapGet("/tickets/{id}/status", (int id) => store.Status(id));
            api.MapGet("/locations/last/stockline/{id}", (int id) => Results.Json(store.LastForStockLine(id)));
            api.MapPut("/unitmovements", (ApiUnitMovement movement) => store.MoveIn(movement));
            api.MapGet("/ticketlines/{id}/units", (int id) => store.LoadedUnits(id));
            api.MapPost("/unitoutbound", (ApiUnitOutbound unit) => store.LoadOut(unit));
            api.MapPost("/unitoutbound/prepare", (ApiUnitOutbound unit) => store.Prepare(unit));
            api.MapGet("/tickets/check", () => store.TicketsToLoad());
            api.MapPost("/tickets/check", (ApiLoadRequest request) => store.Check(request));
            api.MapPost("/tickets/confirm", (ApiLoadConfirm confirm) => store.Confirm(confirm));
            api.MapPost("/combine", (ApiCombineUnits combine) => store.Combine(combine));
            api.MapGet("/collis", (string sscc = "") => store.Status(sscc) is ApiPalletStatus status ? Results.Ok(status) : Results.NotFound());
            api.MapPost("/collis", (ApiUnitColli unitColli) => store.AddBox(unitColli));
            api.MapPost("/collis/transfer", (ApiTransferSingleColli transfer) => store.Transfer(transfer.FromSSCC, transfer.ToSSCC, new List<string> { transfer.Barcode }));
            api.MapPost("/collis/transfer/all", (ApiTransferCollis transfer) => store.TransferAll(transfer));
            api.MapPost("/collis/transfer/new", (ApiTransferColliToNewPallet transfer) => store.TransferToNewPallet(transfer));
            return app;
        }
    }
}
