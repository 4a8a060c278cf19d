// The phone stand-in's console: starts the app, prints the screen on top and reads a line at a
// time. A plain line is a scan into the focused entry; lines starting with "/" are the host's own.
using BrinoNex.MobileHost;

string api = null;
var phoneIdiom = false;
var settings = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BrinoNex", "settings.json");
for (int i = 0; i < args.Length; i++)
{
    switch (args[i])
    {
        case "--api": api = args[++i]; break;
        case "--phone": phoneIdiom = true; break;
        case "--settings": settings = args[++i]; break;
    }
}
Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(settings)));

const string help = "scan: type the code and Enter | /type TEXT (no Enter) | /tap TEXT | /pick N (or /pick LIST.N) | /focus PLACEHOLDER | /ok | /cancel | /screen | /quit";
var phone = Phone.Start(api, phoneIdiom, settings);
phone.Output += Console.WriteLine;
Console.WriteLine(help);
while (true)
{
    phone.Settle();
    Console.WriteLine();
    Console.WriteLine(phone.Screen());
    foreach (var alert in phone.Alerts)
    {
        Console.WriteLine(alert);
    }
    Console.Write("> ");
    var line = Console.ReadLine();
    if (line == null || line == "/quit")
    {
        break;
    }
    var command = line.Split(' ', 2);
    var argument = command.Length > 1 ? command[1].Trim() : "";
    var done = command[0] switch
    {
        "/tap" => phone.Tap(argument),
        "/type" => phone.Type(argument),
        "/pick" => Pick(argument),
        "/focus" => phone.Focus(argument),
        "/ok" => phone.Answer(true),
        "/cancel" => phone.Answer(false),
        "/screen" => true,
        _ when line.StartsWith("/") => false,
        _ when phone.Alerts.Count > 0 => false,
        _ => phone.Scan(line)
    };
    if (!done)
    {
        Console.WriteLine(phone.Alerts.Count > 0 && !line.StartsWith("/") ? "(answer the alert first: /ok or /cancel)" : "(nothing to do for that: " + help + ")");
    }
}

bool Pick(string argument)
{
    var parts = argument.Split('.');
    return parts.Length == 2
        ? int.TryParse(parts[0], out var list) && int.TryParse(parts[1], out var row) && phone.Pick(row, list)
        : int.TryParse(argument, out var single) && phone.Pick(single);
}
