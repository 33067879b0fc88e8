// Stand-in for the hand-held device: launches the app, prints its screen and takes one touch
// command a line from standard input (type, tap, pick, row, menu, button, start).
// Usage: device [--data FOLDER] [--offline]
using StandInDevice;

var dataFolder = ".device";
for (int i = 0; i < args.Length - 1; i++) if (args[i] == "--data") dataFolder = args[i + 1];
var device = new Device(typeof(eGuardScanner.loginActivity).Assembly, dataFolder, args.Contains("--offline"));
int toastsShown = 0;

void Show(Action act)
{
    // Unlike Android, where the app's process would stop, an exception here is printed and input
    // goes on.
    try { act(); }
    catch (Exception ex) { Console.WriteLine("FATAL EXCEPTION in the app: " + ex); }
    foreach (var toast in device.Toasts.Skip(toastsShown)) Console.WriteLine("  toast: " + toast);
    toastsShown = device.Toasts.Count;
    Console.Write(device.Screen());
    Console.WriteLine();
}

Show(() => device.Launch());
string line;
while (!device.Ended && (line = Console.ReadLine()) != null)
{
    var words = line.Trim().Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0 || words[0].StartsWith('#')) continue;
    string Rest(int from) => string.Join(' ', line.Trim().Split(' ', from + 1, StringSplitOptions.RemoveEmptyEntries).Skip(from));
    Console.WriteLine("> " + line.Trim());
    Show(() =>
    {
        var answer = words[0] switch
        {
            "type" when words.Length > 1 => device.Type(words[1], Rest(2)),
            "tap" when words.Length > 1 => device.Tap(words[1]),
            "pick" when words.Length > 2 && int.TryParse(words[2], out var n) => device.Pick(words[1], n),
            "row" when words.Length > 3 && int.TryParse(words[2], out var r) => device.Row(words[1], r, words[3]),
            "menu" => device.Menu(Rest(1)),
            "button" => device.Button(Rest(1)),
            "start" when words.Length > 1 => device.Start(words[1]) == null ? "no activity " + words[1] : null,
            _ => "commands: type ID TEXT | tap ID | pick ID N | row ID N CHILD | menu TITLE | button TEXT | start NAME"
        };
        if (answer != null) Console.WriteLine("  " + answer);
    });
}
