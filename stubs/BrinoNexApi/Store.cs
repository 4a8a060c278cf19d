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

    /// <summary>
    /// A pallet moved in for a ticket line, or loaded on one, with what it brought.
    /// </summary>
    public class LineUnit
    {
        public int StockLine_Id { get; set; }
        public string SSCC { get; set; }
        public int Colli { get; set; }
        public decimal Netto { get; set; }
        public decimal Bruto { get; set; }
        public int Location_Id { get; set; }
        public string Labels { get; set; }
        public decimal Temp { get; set; }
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
        public List<ApiCheckTicket> LoadTickets { get; set; }
        public List<ApiTicket> Tickets { get; set; }
        public List<LineUnit> LineUnits { get; set; }
        public List<string> PreparedTransfers { get; set; } = new List<string>();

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
            sscc = WithoutIdentifier(sscc);
            return Pallets.FirstOrDefault(x => x.InStock && x.SSCC == sscc);
        }

        /// <summary>
        /// The SSCC of a code with the "00" identifier: "00" + 18 digits counts as the 18.
        /// </summary>
        static string WithoutIdentifier(string code)
        {
            code = code ?? "";
            return code.Length == 20 && code.StartsWith("00") ? code.Substring(2) : code;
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
        /// The stacked pallets' boxes, colli and weights join the lead pallet, which gets a new
        /// label; the others leave stock.
        /// </summary>
        public ApiResponse Combine(ApiCombineUnits combine)
        {
            var lead = Pallet(combine.LeadSSCC);
            var codes = (combine.SSCCNumbers ?? new List<string>()).Prepend(combine.LeadSSCC).Distinct().ToList();
            foreach (var code in codes)
            {
                var pallet = Pallet(code);
                if (pallet == null || pallet.Blocked)
                {
                    return new ApiResponse { Valid = false, Message = $"Pallet {code} is {(pallet == null ? "niet gevonden" : "geblokkeerd")}." };
                }
            }
            if (Printers.All(x => x.Id != combine.Printer_Id))
            {
                return new ApiResponse { Valid = false, Message = $"Printer {combine.Printer_Id} niet gevonden." };
            }
            foreach (var pallet in codes.Skip(1).Select(Pallet).Where(x => x != lead))
            {
                lead.Boxes.AddRange(pallet.Boxes);
                lead.Colli += pallet.Colli;
                lead.Netto += pallet.Netto;
                lead.Bruto += pallet.Bruto;
                pallet.Boxes.Clear();
                pallet.InStock = false;
            }
            PrintLabel(combine.Printer_Id, lead.SSCC);
            return new ApiResponse { Valid = true, Data = lead.SSCC };
        }

        public ApiPalletStatus Status(string sscc)
        {
            var pallet = Pallet(sscc);
            if (pallet == null)
            {
                return null;
            }
            return new ApiPalletStatus
            {
                NettoWeight = pallet.Netto,
                ColliAmount = pallet.Colli,
                ColliScanned = pallet.Boxes.Count,
                NettoWeightScanned = pallet.Colli == 0 ? 0 : pallet.Netto / pallet.Colli * pallet.Boxes.Count
            };
        }

        /// <summary>
        /// Registers a box label on the pallet; a box already on a pallet is refused.
        /// </summary>
        public bool AddBox(ApiUnitColli unitColli)
        {
            var pallet = Pallet(unitColli.Barcode);
            if (pallet == null || string.IsNullOrWhiteSpace(unitColli.ScanLabelBarcodes) || BoxPallet(unitColli.ScanLabelBarcodes) != null)
            {
                return false;
            }
            pallet.Boxes.Add(unitColli.ScanLabelBarcodes);
            return true;
        }

        Pallet BoxPallet(string box) => Pallets.FirstOrDefault(x => x.InStock && x.Boxes.Contains(box));

        /// <summary>
        /// Moves boxes from one pallet to another with their share of the colli and weights, or
        /// with all of them: "true", or why not.
        /// </summary>
        public string Transfer(string fromSSCC, string toSSCC, List<string> boxes, bool all = false)
        {
            var from = Pallet(fromSSCC);
            var to = Pallet(toSSCC);
            if (from == null || to == null)
            {
                return $"Pallet {(from == null ? fromSSCC : toSSCC)} niet gevonden.";
            }
            if (from == to)
            {
                return "Van- en naar-pallet zijn dezelfde pallet.";
            }
            var missing = boxes.FirstOrDefault(x => !from.Boxes.Contains(x));
            if (missing != null)
            {
                return $"Doos {missing} staat niet op pallet {from.SSCC}.";
            }
            MoveBoxes(from, to, boxes, all);
            return "true";
        }

        /// <summary>
        /// The listed boxes, or when none are listed every box and all colli and weights, of the
        /// from-pallet onto the to-pallet.
        /// </summary>
        public string TransferAll(ApiTransferCollis transfer)
        {
            var from = Pallet(transfer.FromSSCC);
            if (from != null && from.Colli == 0)
            {
                return $"Pallet {from.SSCC} is leeg.";
            }
            var all = !(transfer.Barcodes?.Count > 0);
            return Transfer(transfer.FromSSCC, transfer.ToSSCC, all ? from?.Boxes.ToList() ?? new List<string>() : transfer.Barcodes, all);
        }

        void MoveBoxes(Pallet from, Pallet to, List<string> boxes, bool all = false)
        {
            var colli = all ? from.Colli : Math.Min(boxes.Count, from.Colli);
            var netto = all ? from.Netto : from.Colli == 0 ? 0 : from.Netto / from.Colli * colli;
            var bruto = all ? from.Bruto : from.Colli == 0 ? 0 : from.Bruto / from.Colli * colli;
            from.Boxes.RemoveAll(boxes.Contains);
            to.Boxes.AddRange(boxes);
            from.Colli -= colli;
            from.Netto -= netto;
            from.Bruto -= bruto;
            to.Colli += colli;
            to.Netto += netto;
            to.Bruto += bruto;
        }

        /// <summary>
        /// A new pallet, where the from-pallet stands, gets the box; its label is printed.
        /// </summary>
        public ApiResponse TransferToNewPallet(ApiTransferColliToNewPallet transfer)
        {
            var from = Pallet(transfer.FromSSCC);
            if (from == null || !from.Boxes.Contains(transfer.Barcode ?? ""))
            {
                return new ApiResponse { Valid = false, Message = from == null ? $"Pallet {transfer.FromSSCC} niet gevonden." : $"Doos {transfer.Barcode} staat niet op pallet {from.SSCC}." };
            }
            if (Printers.All(x => x.Id != transfer.Printer))
            {
                return new ApiResponse { Valid = false, Message = $"Printer {transfer.Printer} niet gevonden." };
            }
            var pallet = NewPallet(from);
            MoveBoxes(from, pallet, new List<string> { transfer.Barcode });
            PrintLabel(transfer.Printer, pallet.SSCC);
            return new ApiResponse { Valid = true, Data = pallet.SSCC };
        }

        /// <summary>
        /// An empty pallet of the same article where the other one stands, with a new SSCC.
        /// </summary>
        Pallet NewPallet(Pallet like)
        {
            var id = Pallets.Max(x => x.Id) + 1;
            var pallet = new Pallet
            {
                Id = id,
                SSCC = "38712345" + (900000000 + id).ToString("0000000000"),
                Customer = like.Customer,
                Article = like.Article,
                ArticleNumber = like.ArticleNumber,
                Batch = like.Batch,
                DateIn = DateTime.Today.ToString("yyyy-MM-dd"),
                Location_Id = like.Location_Id
            };
            Pallets.Add(pallet);
            return pallet;
        }

        /// <summary>
        /// The full tickets of one type; each planned pallet carries the pallet as it is now.
        /// </summary>
        public List<ApiTicket> TicketsOfType(ApiTicketType type)
        {
            var tickets = Tickets.Where(x => x.TicketType == type).ToList();
            foreach (var planned in tickets.SelectMany(x => x.TicketStockLines).SelectMany(x => x.TicketStockLineLocationUnits))
            {
                var pallet = Pallets.First(x => x.SSCC == planned.LocationUnit.SSCC);
                planned.LocationUnit = new ApiLocationUnit
                {
                    Id = pallet.Id,
                    SSCC = pallet.SSCC,
                    Location_Id = pallet.Location_Id,
                    LocationNumber = Location(pallet.Location_Id)?.Number,
                    InBuilding = pallet.InStock,
                    ColliAmount = pallet.Colli,
                    Netto = pallet.Netto,
                    Bruto = pallet.Bruto,
                    BatchName = pallet.Batch
                };
            }
            return tickets;
        }

        public ApiTicketStockLine Line(int id) => Tickets.SelectMany(x => x.TicketStockLines).FirstOrDefault(x => x.Id == id);

        /// <summary>
        /// A status for every line of the ticket, from the pallets moved in or loaded for it.
        /// </summary>
        public List<ApiTicketLineStatus> Status(int ticketId)
        {
            var ticket = Tickets.FirstOrDefault(x => x.Id == ticketId);
            return ticket?.TicketStockLines.Select(line =>
            {
                var units = LineUnits.Where(x => x.StockLine_Id == line.Id).ToList();
                return new ApiTicketLineStatus
                {
                    Id = line.Id,
                    LoadedUnits = units.Count,
                    LoadedColli = units.Sum(x => x.Colli),
                    LoadedNetto = units.Sum(x => x.Netto),
                    LoadedBrutto = units.Sum(x => x.Bruto),
                    ScannedNumbers = string.Join(", ", units.Select(x => x.SSCC)),
                    NextAction = Transfer(line) is string transfer && !PreparedTransfers.Contains(transfer)
                        ? new ApiTicketLineAction { Action = ApiActionType.PrepareForTransfer, Message = $"Zet transferpallet {transfer} klaar" }
                        : null
                };
            }).ToList();
        }

        /// <summary>
        /// The SSCC of the line's transfer pallet, if it has one.
        /// </summary>
        static string Transfer(ApiTicketStockLine line) => line.TicketStockLineLocationUnits.FirstOrDefault(x => x.IsTransferPallet)?.LocationUnit.SSCC;

        /// <summary>
        /// The pallets loaded on the line.
        /// </summary>
        public List<ApiLocationUnit> LoadedUnits(int stockLineId)
        {
            var line = Line(stockLineId);
            return LineUnits.Where(x => x.StockLine_Id == stockLineId).Select(x => new ApiLocationUnit
            {
                Id = Pallets.First(p => p.SSCC == x.SSCC).Id,
                SSCC = x.SSCC,
                ColliAmount = x.Colli,
                Netto = x.Netto,
                Bruto = x.Bruto,
                IsTransfer = Transfer(line) == x.SSCC
            }).ToList();
        }

        /// <summary>
        /// Loads a pallet on an outbound line, or for a repack the colli or netto taken from it
        /// onto a new pallet whose label is printed: "ok", or the code of the refusal.
        /// </summary>
        public string LoadOut(ApiUnitOutbound unit)
        {
            var line = Line(unit.TicketStockLine_Id);
            var ticket = Tickets.FirstOrDefault(x => x.Id == line?.Ticket_Id);
            var code = WithoutIdentifier(unit.Barcode);
            var pallet = Pallets.FirstOrDefault(x => x.SSCC == code);
            if (ticket == null || pallet == null)
            {
                return "pallet-error";
            }
            if (ticket.ProcessingState == ProcessingState.Completed)
            {
                return "ticket-done";
            }
            var loads = LineUnits.Where(x => x.SSCC == pallet.SSCC && Line(x.StockLine_Id) is ApiTicketStockLine other && Tickets.First(t => t.Id == other.Ticket_Id).TicketType == ApiTicketType.Outbound).ToList();
            if (loads.Any(x => x.StockLine_Id == line.Id))
            {
                return "pallet-scanned";
            }
            if (loads.Any(x => Line(x.StockLine_Id).Ticket_Id != ticket.Id))
            {
                return "pallet-on-other";
            }
            if (pallet.ArticleNumber != line.ArticleNumberInternal)
            {
                return "pallet-error";
            }
            // What the line gets: the whole pallet, or for a repack the pallet taken from it.
            var loaded = pallet;
            if (unit.RepackType == ApiRepackType.Netto || unit.RepackType == ApiRepackType.Colli)
            {
                if (unit.RepackType == ApiRepackType.Netto && (unit.Netto <= 0 || unit.Netto > pallet.Netto))
                {
                    return "repack-failed";
                }
                if (unit.RepackType == ApiRepackType.Colli && (unit.Colli <= 0 || unit.Colli > pallet.Colli))
                {
                    return "transfer-stock-error";
                }
                // The asked netto or colli is taken, the rest in the same share.
                var share = unit.RepackType == ApiRepackType.Netto ? unit.Netto / pallet.Netto : (decimal)unit.Colli / pallet.Colli;
                var repacked = NewPallet(pallet);
                repacked.Colli = unit.RepackType == ApiRepackType.Colli ? unit.Colli : (int)Math.Round(pallet.Colli * share);
                repacked.Netto = unit.RepackType == ApiRepackType.Netto ? unit.Netto : Math.Round(pallet.Netto * share, 2);
                repacked.Bruto = Math.Round(pallet.Bruto * share, 2);
                repacked.Location_Id = ticket.DockLocation_Id;
                pallet.Colli -= repacked.Colli;
                pallet.Netto -= repacked.Netto;
                pallet.Bruto -= repacked.Bruto;
                loaded = repacked;
                PrintLabel(unit.Printer_Id, repacked.SSCC);
            }
            else
            {
                pallet.Location_Id = ticket.DockLocation_Id;
            }
            LineUnits.Add(new LineUnit { StockLine_Id = line.Id, SSCC = pallet.SSCC, Colli = loaded.Colli, Netto = loaded.Netto, Bruto = loaded.Bruto, Location_Id = ticket.DockLocation_Id, Temp = unit.Temp });
            return "ok";
        }

        /// <summary>
        /// Prepares the line's transfer pallet; another pallet is refused.
        /// </summary>
        public string Prepare(ApiUnitOutbound unit)
        {
            var line = Line(unit.TicketStockLine_Id);
            var transfer = line == null ? null : Transfer(line);
            if (transfer == null || transfer != WithoutIdentifier(unit.Barcode))
            {
                return "pallet-error";
            }
            if (!PreparedTransfers.Contains(transfer))
            {
                PreparedTransfers.Add(transfer);
            }
            return "ok";
        }

        /// <summary>
        /// Where the last pallet moved in for the line stands; null before the first.
        /// </summary>
        public ApiLocation LastForStockLine(int stockLineId)
        {
            var unit = LineUnits.LastOrDefault(x => x.StockLine_Id == stockLineId);
            return unit == null ? null : Location(Pallet(unit.SSCC)?.Location_Id ?? unit.Location_Id);
        }

        /// <summary>
        /// A pallet moved in for a ticket line: "false" for an unknown line or location or a code
        /// that is no pallet code, "showlabel" when the article asks for labels and none came,
        /// else the pallet (a new one when unknown) enters stock there: "true".
        /// </summary>
        public string MoveIn(ApiUnitMovement movement)
        {
            var line = Line(movement.TicketStockLine_Id);
            var code = WithoutIdentifier(movement.Barcode);
            if (line == null || Location(movement.Location_Id) == null || code.Length != 18 || !code.All(char.IsDigit))
            {
                return "false";
            }
            if (line.ArticleScanColli && string.IsNullOrEmpty(movement.ScanLabelBarcodes))
            {
                return "showlabel";
            }
            var pallet = Pallet(code);
            if (pallet == null)
            {
                var ticket = Tickets.First(x => x.Id == line.Ticket_Id);
                var units = Math.Max(line.Units, 1);
                pallet = new Pallet
                {
                    Id = Pallets.Max(x => x.Id) + 1,
                    SSCC = code,
                    Customer = ticket.CustomerName,
                    Article = line.ArticleName,
                    ArticleNumber = line.ArticleNumberInternal,
                    Batch = ticket.Number,
                    DateIn = DateTime.Today.ToString("yyyy-MM-dd"),
                    Colli = (int)(line.ColliAmount / units),
                    Netto = line.Netto / units,
                    Bruto = line.Bruto / units
                };
                Pallets.Add(pallet);
            }
            pallet.Location_Id = movement.Location_Id;
            LineUnits.RemoveAll(x => x.StockLine_Id == line.Id && x.SSCC == pallet.SSCC);
            LineUnits.Add(new LineUnit
            {
                StockLine_Id = line.Id,
                SSCC = pallet.SSCC,
                Colli = pallet.Colli,
                Netto = pallet.Netto,
                Bruto = pallet.Bruto,
                Location_Id = movement.Location_Id,
                Labels = movement.ScanLabelBarcodes,
                Temp = movement.Temp
            });
            return "true";
        }

        /// <summary>
        /// The tickets to load, with Loaded and Total counted from their pallets.
        /// </summary>
        public List<ApiCheckTicket> TicketsToLoad()
        {
            foreach (var ticket in LoadTickets)
            {
                ticket.Total = ticket.Pallets.Count;
                ticket.Loaded = ticket.Pallets.Count(x => x.Scanned);
            }
            return LoadTickets;
        }

        /// <summary>
        /// The ticket's pallet for a scanned code: 18 digits, or 20 with a two-character prefix.
        /// </summary>
        ApiCheckPallet LoadPallet(ApiCheckTicket ticket, string code)
        {
            code = code ?? "";
            if (code.Length == 20)
            {
                code = code.Substring(2);
            }
            return ticket?.Pallets.FirstOrDefault(x => x.SSCC == code);
        }

        public ApiLoadResponse Check(ApiLoadRequest request)
        {
            var ticket = LoadTickets.FirstOrDefault(x => x.Id == request.Ticket_Id);
            var pallet = LoadPallet(ticket, request.SSCC);
            if (pallet == null)
            {
                return new ApiLoadResponse { Valid = false, Message = $"Pallet {request.SSCC} hoort niet bij bon {ticket?.Number}." };
            }
            if (pallet.Scanned)
            {
                return new ApiLoadResponse { Valid = false, Message = $"Pallet {pallet.SSCC} is al geladen." };
            }
            return new ApiLoadResponse { Valid = true, Colli = pallet.Colli };
        }

        public ApiLoadConfirmResponse Confirm(ApiLoadConfirm confirm)
        {
            var ticket = LoadTickets.FirstOrDefault(x => x.Id == confirm.Ticket_Id);
            var pallet = LoadPallet(ticket, confirm.SSCC);
            if (pallet == null)
            {
                return new ApiLoadConfirmResponse { Valid = false, Message = $"Pallet {confirm.SSCC} hoort niet bij bon {ticket?.Number}." };
            }
            pallet.Scanned = true;
            ticket.Loaded = ticket.Pallets.Count(x => x.Scanned);
            return new ApiLoadConfirmResponse { Valid = true, TotalUnits = ticket.Pallets.Count, ScannedUnits = ticket.Loaded };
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
