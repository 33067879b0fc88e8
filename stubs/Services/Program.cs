// Runs the replacement services: dotnet run --project stubs/Services -- [URL] [data.json] [uploads folder]
var url = args.Length > 0 ? args[0] : "http://127.0.0.1:5080";
var dataPath = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "data.json");
var uploads = args.Length > 2 ? args[2] : Path.Combine(AppContext.BaseDirectory, "uploads");
var app = ReplacementServices.Services.Create(url, dataPath, uploads, out _);
Console.WriteLine("Replacement services listening on " + url);
app.Run();
