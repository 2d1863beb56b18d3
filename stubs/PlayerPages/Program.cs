// Stands in for the player-pages site and its image host that the developer tools' crawler (Downloader) reads (not
// here): /18/players/{card id}/ renders that card of players.txt in the shape Downloader.downloadFutCard parses (its
// markers and StringUtls reads), an id with no card answers 404, and any .png is a blank image. Loopback only.
// Run:   dotnet run --project stubs/PlayerPages -- [port, 8089] [playersFile]
// Tests: using var pages = PlayerPages.Site.Start(0);  // 0 = a free port; pages.Address; Dispose stops it.
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;

namespace PlayerPages;

public sealed class Site : IDisposable
{
    static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGP4DwQACfsD/fteaysAAAAASUVORK5CYII=");
    const string Img = "https://futhead.cursecdn.com/static/img/18/";
    // The detailed stats in the page's order, each shown with the card attribute of its group (PAC SHO PAS DRI DEF PHY).
    static readonly string[] Stats = ("Acceleration,Sprint Speed,Positioning,Finishing,Shot Power,Long Shots,Volleys,Penalties,Vision,Crossing," +
        "Free Kick Accuracy,Short Passing,Long Passing,Curve,Agility,Balance,Reactions,Ball Control,Dribbling,Composure,Interceptions," +
        "Heading Accuracy,Marking,Standing Tackle,Sliding Tackle,Jumping,Stamina,Strength,Aggression").Split(',');
    const string Groups = "00111111222222333333444445555";

    readonly HttpListener listener = new HttpListener();
    readonly Dictionary<string, string[]> rows = new Dictionary<string, string[]>();
    public int Port { get; }
    public string Address => "http://127.0.0.1:" + Port + "/";

    public static void Main(string[] a)
    {
        using Site site = Start(a.Length > 0 ? int.Parse(a[0]) : 8089, a.ElementAtOrDefault(1));
        Console.WriteLine("Player-pages stand-in at " + site.Address + " (Ctrl+C stops it)");
        Thread.Sleep(Timeout.Infinite);
    }

    public static Site Start(int port, string playersFile = null) => new Site(port, playersFile);

    Site(int port, string playersFile, [CallerFilePath] string source = "")
    {
        // Rows are keyed by kind and id: "N52", "L13", "C101", "P20001", "F58830".
        foreach (string line in File.ReadAllLines(playersFile ?? Path.Combine(Path.GetDirectoryName(source), "players.txt")))
            if (line.Length > 0 && line[0] != '#')
            {
                string[] f = line.Split(';');
                rows[f[0] + f[1]] = f;
            }
        if (port == 0)
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
        }
        Port = port;
        listener.Prefixes.Add(Address);
        listener.Start();
        Task.Run(Serve);
    }

    public void Dispose() => listener.Close();

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext c;
            try { c = await listener.GetContextAsync(); } catch (Exception) { return; }
            string[] path = c.Request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries);
            byte[] body = null;
            if (c.Request.Url.AbsolutePath.EndsWith(".png")) body = Png;
            else if (path.Length == 3 && path[0] == "18" && path[1] == "players" && rows.TryGetValue("F" + path[2], out string[] card))
                body = Encoding.UTF8.GetBytes(Page(card));
            if (body == null) c.Response.StatusCode = 404;
            else c.Response.OutputStream.Write(body);
            c.Response.Close();
        }
    }

    // F row: card id, player id, overall, position, card class, club id, nation id, the six attributes.
    string Page(string[] f)
    {
        string[] p = rows["P" + f[2]], club = rows["C" + f[6]], league = rows["L" + club[3]], nation = rows["N" + f[7]];
        string[] a = f[8].Split(' ');
        StringBuilder s = new StringBuilder("<!DOCTYPE html>\n<html>\n<head>\n<title>Player page</title>\n</head>\n<body>\n");
        s.Append("<span class=\"flair pull-left hidden-xs\">\n            <img src=\"" + Img + "players/" + f[2] + ".png\">\n</span>\n");
        s.Append("<div class=\"font-16 fh-red\">\n                <a href=\"/players/" + f[2] + "/\">" + p[2] + "</a>\n</div>\n");
        s.Append("<div class=\"player-cards\" style=\"background: transparent;\">\n                            <div class=\"playercard " + f[5] + " text-dark\">\n");
        s.Append("<div class=\"playercard-name\">\n    " + p[3] + "\n</div>\n<div class=\"playercard-rating\">" + f[3] + "</div>\n<div class=\"playercard-position\">" + f[4] + "</div>\n");
        s.Append("<div class=\"playercard-club\"><img data-src=\"" + Img + "clubs/" + f[6] + ".png\" alt=\"\"></div>\n");
        s.Append("<div class=\"playercard-nation\"><img data-src=\"" + Img + "nations/" + f[7] + ".png\" alt=\"\"></div>\n");
        for (int i = 0; i < 6; i++)
            s.Append("<div class=\"playercard-attr playercard-attr" + (i + 1) + "\">" + a[i] + "</div>\n");
        s.Append("<div class=\"playercard-skill-move\">" + p[4] + "</div>\n<div class=\"playercard-weak-foot\">" + p[5] + "</div>\n</div>\n</div>\n");
        // The player's other cards.
        foreach (string[] v in rows.Values)
            if (v[0] == "F" && v[2] == f[2] && v[1] != f[1])
                s.Append("<a class=\"form-link display-inline-block\" data-form=\"" + v[1] + "\">" + v[5] + "</a>\n");
        // A keeper's page has no detailed stats.
        if (f[4] != "GK")
            for (int i = 0; i < Stats.Length; i++)
                s.Append("<span class=\"player-stat-title\">" + Stats[i] + "</span> <span data-chembot-stat=\"" + Stats[i].Replace(" ", "").ToLower() +
                    "\" data-chembot-base=\"" + a[Groups[i] - '0'] + "\" class=\"pull-right\">" + a[Groups[i] - '0'] + "</span>\n");
        foreach ((string title, string value) in new[] { ("Strong Foot", p[6]), ("Age", p[7] + " -"), ("Height", p[8] + "cm"), ("Workrates", p[9]) })
            s.Append("<div class=\"col-xs-7\">" + title + "</div>\n                                    <div class=\"col-xs-5 player-sidebar-value\">" + value + "</div>\n");
        s.Append(Link("clubs", club) + "<img src=\"" + Img + "leagues/" + league[1] + ".png\">\n" + Link("leagues", league) + Link("nations", nation));
        return s.Append("<div class=\"footer\">" + new string(' ', 1100) + "</div>\n</body>\n</html>\n").ToString();
    }

    static string Link(string kind, string[] row) => "<a class=\"futhead-link\" href=\"/18/" + kind + "/" + row[2].ToLower().Replace(' ', '-') + "/\">" + row[2] + "</a>\n";
}
