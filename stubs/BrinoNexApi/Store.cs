// Stand-in for the app's REST server: its state, in memory, seeded from data.json beside it.
// Every answer is computed from this state and the request; one lock keeps it consistent.
using System.Text.Json;
using System.Text.Json.Serialization;
using BrinoNex.ApiModels;

namespace BrinoNex.Api
{
    public class Branch
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public List<ApiLocation> Locations { get; set; }
    }

    public class Pallet
    {
        public int Id { get; set; }
        public string SSCC { get; set; }
        public string Customer { get; set; }
        public string Article { get; set; }
        public string ArticleNumber { get; set; }
        public string Batch { get; set; }
        public string DateIn { get; set; }
        public int Colli { get; set; }
        public decimal Netto { get; set; }
        public decimal Bruto { get; set; }
        public int Location_Id { get; set; }
        public bool Blocked { get; set; }
        public bool InStock { get; set; } = true;
        public List<string> Boxes { get; set; } = new List<string>();
    }

    public class Print
    {
        public int Printer_Id { get; set; }
        public string SSCC { get; set; }
    }

    public class Store
    {
        public List<Branch> Branches { get; set; }
        public List<ApiPrinter> Printers { get; set; }
        public List<Pallet> Pallets { get; set; }
        public List<Print> Prints { get; set; } = new List<Print>();
        public List<string> WaitList { get; set; } = new List<string>();

        public static Store Load()
        {
            var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
            options.Converters.Add(new JsonStringEnumConverter());
            return JsonSerializer.Deserialize<Store>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")), options);
        }

        public List<ApiLocation> Locations(int branchId)
        {
            return Branches.FirstOrDefault(x => x.Id == branchId)?.Locations ?? new List<ApiLocation>();
        }

        public ApiLocation Location(int id)
        {
            return Branches.SelectMany(x => x.Locations).FirstOrDefault(x => x.Id == id);
        }

        /// <summary>
        /// The pallet in stock with that SSCC, with or without the "00" identifier.
        /// </summary>
        public Pallet Pallet(string sscc)
        {
            if (sscc != null && sscc.Length == 20 && sscc.StartsWith("00"))
            {
                sscc = sscc.Substring(2);
            }
            return Pallets.FirstOrDefault(x => x.InStock && x.SSCC == sscc);
        }

        /// <summary>
        /// A plain move: a known pallet to a known location.
        /// </summary>
        public bool Move(ApiUnitMovement movement)
        {
            var pallet = Pallet(movement.Barcode);
            if (pallet == null || Location(movement.Location_Id) == null)
            {
                return false;
            }
            pallet.Location_Id = movement.Location_Id;
            return true;
        }

        public ApiLocationUnitInfo Info(string sscc)
        {
            var pallet = Pallet(sscc);
            if (pallet == null)
            {
                return new ApiLocationUnitInfo { Found = false, SSCC = sscc };
            }
            return new ApiLocationUnitInfo
            {
                Found = true,
                SSCC = pallet.SSCC,
                Customer = pallet.Customer,
                Article = pallet.Article,
                Batch = pallet.Batch,
                DateIn = pallet.DateIn,
                ColliAmount = pallet.Colli,
                Netto = pallet.Netto,
                Bruto = pallet.Bruto,
                Location = Location(pallet.Location_Id)?.Number,
                Blocked = pallet.Blocked
            };
        }

        /// <summary>
        /// Puts a found pallet on the wait list.
        /// </summary>
        public ApiLocationUnitInfo SetOnList(string sscc)
        {
            var info = Info(sscc);
            if (info.Found && !WaitList.Contains(info.SSCC))
            {
                WaitList.Add(info.SSCC);
            }
            return info;
        }

        /// <summary>
        /// Prints the pallet's label on the printer; an unknown printer or pallet is refused.
        /// </summary>
        public bool PrintLabel(int printerId, string sscc)
        {
            var printer = Printers.FirstOrDefault(x => x.Id == printerId);
            var pallet = Pallet(sscc);
            if (printer == null || pallet == null)
            {
                return false;
            }
            Prints.Add(new Print { Printer_Id = printer.Id, SSCC = pallet.SSCC });
            Console.WriteLine($"printer {printer.Name}: label {pallet.SSCC} {pallet.Article} {pallet.Batch} {pallet.Colli} colli {pallet.Netto} kg");
            return true;
        }
    }
}
