// Serves a folder's workflows as templates on 127.0.0.1 for a try of CYBEVO's New dialog (see TemplateServer.cs):
//   dotnet run --project stubs/TemplateServer -- <folder of templates> [port]
// then set "TemplatesUrl" in CYBEVO's settings to the address printed below.
if (args.Length < 1)
{
    Console.Error.WriteLine("usage: TemplateServer <folder of templates> [port]");
    return 2;
}
using var server = new CYBEVO.Stubs.TemplateServer(args[0], args.Length > 1 ? int.Parse(args[1]) : 0);
Console.WriteLine($"Template server: {server.TemplatesUrl}  (Ctrl+C ends)");
var done = new ManualResetEventSlim();
Console.CancelKeyPress += (_, e) => { e.Cancel = true; done.Set(); };
done.Wait();
return 0;
