// Serves one update package on 127.0.0.1 for a try of CYBEVO's update (see UpdateFeedServer.cs):
//   dotnet run --project stubs/UpdateFeed -- <file> <version> [port]
// then set "UpdateFeedUrl" in CYBEVO's settings to the address printed below.
if (args.Length < 2)
{
    Console.Error.WriteLine("usage: UpdateFeed <package file> <version> [port]");
    return 2;
}
using var server = new CYBEVO.Stubs.UpdateFeedServer(args[0], args[1], args.Length > 2 ? int.Parse(args[2]) : 0);
Console.WriteLine($"Update feed: {server.FeedUrl}  (Ctrl+C ends)");
var done = new ManualResetEventSlim();
Console.CancelKeyPress += (_, e) => { e.Cancel = true; done.Set(); };
done.Wait();
return 0;
