// Stands in for the game's PHP + SQL game server (not here): what the client reads (shared/protocol.md), on loopback.
// mainUrl: Date.php, GetCheckers.php, XmlsUpload.php, Xmls/{name}; editionUrl (edition/): the market and lightning-round
// scripts; images/...: a blank PNG; packs/...: files of the packs folder. Two SQLite files in the data folder, base
// (GetCheckers.php) and transfers (the rest), their tables made and filled from the seed file (seed.txt says its format)
// when first used. The client sends no database credentials and no SQL, only values, which every query takes as parameters:
// listings = identities "owner/index/expiration_time/duration" split by ';' (SearchCardsInMarket.php without it searches by
// the filter fields, RemoveFromList.php sets has_seller_removed, or has_buyer_claimed with buyer=1); InsertIntoMarket.php
// takes owner_device_id and rows "index/fut_card_id/card_id/role_id/nation_id/league_id/club_id/start_price/buy_now_price/
// duration/expiration_time" split by ';'.
// Run:   dotnet run --project stubs/GameServer -- [port, 8088] [dataFolder] [packsFolder] [seedFile]
// Tests: using var server = GameServer.Server.Start(0);  // 0 = a free port; server.Address, ClockAhead; Dispose stops it.
//        Start(int port, string dataFolder = null, string packsFolder = null, string seedFile = null): the defaults are
//        a new temporary folder (deleted when stopped), stubs/GameServer/packs and stubs/GameServer/seed.txt.
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace GameServer;

public sealed class Server : IDisposable
{
    const string Tables = "CREATE TABLE cards_on_market (owner_device_id TEXT, transfer_list_index INTEGER, fut_card_id INTEGER, card_id INTEGER, role_id INTEGER, nation_id INTEGER, league_id INTEGER, club_id INTEGER, start_price INTEGER, current_bid INTEGER, buy_now_price INTEGER, bidder_device_id TEXT, duration INTEGER, expiration_time TEXT, extra_time INTEGER, has_seller_removed INTEGER, has_buyer_claimed INTEGER);" +
        "CREATE TABLE lightning_rounds (id INTEGER PRIMARY KEY, pack_id INTEGER, global INTEGER, discount INTEGER, quantity INTEGER, start_time TEXT, end_time TEXT);" +
        "CREATE TABLE waiting_traders (device_id TEXT PRIMARY KEY, club_name TEXT);" +
        "CREATE TABLE checkers (position INTEGER PRIMARY KEY, value INTEGER);";
    static readonly string[] RowOrder = "owner_device_id transfer_list_index fut_card_id card_id role_id nation_id league_id club_id start_price current_bid buy_now_price bidder_device_id duration expiration_time has_seller_removed has_buyer_claimed extra_time".Split(' ');
    static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGP4DwQACfsD/fteaysAAAAASUVORK5CYII=");
    const string TimeFormat = "yyyy|MM|dd|HH|mm|ss";
    const string Insert = "INSERT INTO cards_on_market VALUES ($0, $1, $2, $3, $4, $5, $6, $7, $8, NULL, $9, NULL, $10, $11, 0, 0, 0)";

    readonly WebApplication app;
    readonly string data, packs;
    readonly string[] seed;
    readonly bool temporary;
    public int Port { get; }
    public TimeSpan ClockAhead; // how far this server's clock runs ahead of the machine's (tests move time with it)
    DateTime Now => DateTime.Now + ClockAhead;
    public string Address => "http://127.0.0.1:" + Port + "/";

    public static void Main(string[] a)
    {
        using var server = Start(a.Length > 0 ? int.Parse(a[0]) : 8088, a.ElementAtOrDefault(1), a.ElementAtOrDefault(2), a.ElementAtOrDefault(3));
        Console.WriteLine("Game server stand-in at " + server.Address + ", data in " + server.data + ", packs from " + server.packs + " (Ctrl+C stops it)");
        server.app.WaitForShutdown();
    }

    public static Server Start(int port, string dataFolder = null, string packsFolder = null, string seedFile = null) => new Server(port, dataFolder, packsFolder, seedFile);

    Server(int port, string dataFolder, string packsFolder, string seedFile, [CallerFilePath] string source = "")
    {
        temporary = dataFolder == null;
        data = dataFolder ?? Directory.CreateTempSubdirectory("GameServer").FullName;
        packs = packsFolder ?? Path.Combine(Path.GetDirectoryName(source), "packs");
        seed = File.ReadAllLines(seedFile ?? Path.Combine(Path.GetDirectoryName(source), "seed.txt"));
        Directory.CreateDirectory(Path.Combine(data, "Xmls"));
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:" + port);
        app = builder.Build();
        ((IApplicationBuilder)app).Run(Answer);
        app.StartAsync().GetAwaiter().GetResult();
        Port = new Uri(app.Urls.First()).Port;
    }

    public void Dispose()
    {
        app.StopAsync().GetAwaiter().GetResult();
        ((IDisposable)app).Dispose();
        SqliteConnection.ClearAllPools();
        if (temporary) Directory.Delete(data, true);
    }

    async Task Answer(HttpContext context)
    {
        string path = context.Request.Path.Value, body;
        IFormCollection form = context.Request.HasFormContentType ? await context.Request.ReadFormAsync() : null;
        if (path.StartsWith("/images/"))
        {
            context.Response.ContentType = "image/png";
            await context.Response.Body.WriteAsync(Png);
            return;
        }
        if (path.StartsWith("/packs/") || path.StartsWith("/Xmls/"))
        {
            string file = Path.Combine(path.StartsWith("/packs/") ? packs : Path.Combine(data, "Xmls"), path.Substring(path.IndexOf('/', 1) + 1));
            if (File.Exists(file)) await context.Response.Body.WriteAsync(File.ReadAllBytes(file));
            else context.Response.StatusCode = 404;
            return;
        }
        try
        {
            lock (seed) body = Script(path, key => form?[key].ToString() ?? "", form);
        }
        catch (SqliteException e)
        {
            context.Response.StatusCode = 500;
            body = e.Message;
        }
        if (body == null) context.Response.StatusCode = 404;
        else await context.Response.WriteAsync(body);
    }

    string Script(string path, Func<string, string> post, IFormCollection form)
    {
        if (path == "/Date.php") return Now.ToString(TimeFormat, CultureInfo.InvariantCulture);
        if (path == "/XmlsUpload.php")
        {
            IFormFile file = form.Files["file"];
            using (Stream stream = File.Create(Path.Combine(data, "Xmls", Path.GetFileName(file.FileName)))) file.CopyTo(stream);
            return "DONE";
        }
        using SqliteConnection c = Open(path == "/GetCheckers.php" ? "base" : "transfers");
        switch (path)
        {
            case "/GetCheckers.php":
                return string.Join(";", Query(c, "SELECT value FROM checkers ORDER BY position").Select(row => row[0]));
            case "/edition/GetLightningRounds.php":
                return string.Concat(Query(c, "SELECT * FROM lightning_rounds").Select(row => string.Join("/", row) + ";"));
            case "/edition/BuyLightningRoundPack.php":
                if (Run(c, "UPDATE lightning_rounds SET quantity = quantity - 1 WHERE id = $0 AND global != 0 AND quantity > 0", post("lightning_round_id")) == 1) return "OK";
                return Query(c, "SELECT id FROM lightning_rounds WHERE id = $0", post("lightning_round_id")).Count > 0 ? "NO OK" : "NO ROUND";
            case "/edition/SearchCardsInMarket.php":
                return form.ContainsKey("listings") ? Listings(c, "SELECT * FROM cards_on_market WHERE ", post("listings"), Rows) : Search(c, form);
            case "/edition/InsertIntoMarket.php":
                foreach (string row in post("rows").Split(';', StringSplitOptions.RemoveEmptyEntries))
                    Run(c, Insert, row.Split('/').Prepend(post("owner_device_id")).ToArray());
                return "DONE";
            case "/edition/RemoveFromList.php":
                Listings(c, "UPDATE cards_on_market SET " + (post("buyer") == "1" ? "has_buyer_claimed" : "has_seller_removed") + " = 1 WHERE ", post("listings"), Run);
                return "DONE";
            case "/edition/AddToWaitingTraders.php":
                Run(c, "INSERT OR REPLACE INTO waiting_traders VALUES ($0, $1)", post("device_id_post"), post("club_name_post"));
                return "DONE";
            case "/edition/MakeAnOffer.php":
                return Offer(c, post);
        }
        return null;
    }

    // The listing by its identity takes the bid while it runs (expiration plus extra time), is not bought at its buy-now
    // price, and the bid is at least the start price (no bid yet) or above the current bid, and at most the buy-now price.
    string Offer(SqliteConnection c, Func<string, string> post)
    {
        string owner = post("owner_device_id");
        object[] row = Query(c, "SELECT rowid, start_price, current_bid, buy_now_price, expiration_time, extra_time FROM cards_on_market WHERE owner_device_id IS $0 AND transfer_list_index = $1 AND expiration_time = $2 AND duration = $3",
            owner == "" ? null : owner, int.Parse(post("transfer_list_index")), post("expiration_time"), int.Parse(post("duration"))).FirstOrDefault();
        if (row == null) return "";
        long bid = long.Parse(post("bid")), start = (long)row[1], buyNow = (long)row[3];
        long? current = row[2] as long?;
        DateTime end = DateTime.ParseExact((string)row[4], TimeFormat, CultureInfo.InvariantCulture).AddSeconds((long)row[5]);
        if (Now <= end && current != buyNow && (current == null ? bid >= start : bid > current) && bid <= buyNow)
            Run(c, "UPDATE cards_on_market SET current_bid = $1, bidder_device_id = $2, extra_time = $3 WHERE rowid = $0", row[0], bid, post("bidder_device_id"), int.Parse(post("extra_time")));
        return Rows(c, "SELECT * FROM cards_on_market WHERE rowid = $0", row[0]);
    }

    // The rows of the listings by their identities, each "owner/index/expiration_time/duration" (owner "" for NULL).
    static T Listings<T>(SqliteConnection c, string sql, string listings, Func<SqliteConnection, string, object[], T> run)
    {
        var values = new List<object>();
        sql += "0";
        foreach (string[] f in listings.Split(';', StringSplitOptions.RemoveEmptyEntries).Select(l => l.Split('/')))
        {
            sql += string.Format(" OR (owner_device_id IS ${0} AND transfer_list_index = ${1} AND expiration_time = ${2} AND duration = ${3})", values.Count, values.Count + 1, values.Count + 2, values.Count + 3);
            values.AddRange(new object[] { f[0] == "" ? null : f[0], long.Parse(f[1]), f[2], long.Parse(f[3]) });
        }
        return run(c, sql, values.ToArray());
    }

    // The market search by the filter fields the client posts: ids lists split by ',' (an empty list matches nothing).
    static string Search(SqliteConnection c, IFormCollection form)
    {
        var values = new List<object> { form["time"].ToString(), long.Parse(form["last_fut_card_id"]), form["device_id"].ToString(), long.Parse(form["page"]) * 10 };
        string sql = "SELECT * FROM cards_on_market WHERE expiration_time > $0 AND fut_card_id <= $1 AND (current_bid IS NULL OR current_bid != buy_now_price) AND (owner_device_id IS NULL OR owner_device_id != $2)";
        string Value(string value) { values.Add(long.Parse(value)); return "$" + (values.Count - 1); }
        foreach (string field in new[] { "fut_card_id", "card_id", "role_id" }.Where(f => form.ContainsKey(f + "s")))
            sql += " AND " + field + " IN (" + string.Join(", ", form[field + "s"].ToString().Split(',', StringSplitOptions.RemoveEmptyEntries).Select(Value)) + ")";
        foreach (string field in new[] { "nation_id", "club_id", "league_id" }.Where(form.ContainsKey))
            sql += " AND " + field + " = " + Value(form[field]);
        if (form.ContainsKey("min_bid")) sql += " AND COALESCE(current_bid, start_price) >= " + Value(form["min_bid"]);
        if (form.ContainsKey("max_bid")) sql += " AND COALESCE(current_bid, start_price) <= " + Value(form["max_bid"]);
        if (form.ContainsKey("min_buy_now")) sql += " AND buy_now_price >= " + Value(form["min_buy_now"]);
        if (form.ContainsKey("max_buy_now")) sql += " AND buy_now_price <= " + Value(form["max_buy_now"]);
        return Rows(c, sql + " ORDER BY expiration_time ASC LIMIT $3, 11", values.ToArray());
    }

    SqliteConnection Open(string dbName)
    {
        string file = Path.Combine(data, dbName + ".db");
        bool isNew = !File.Exists(file);
        var c = new SqliteConnection("Data Source=" + file);
        c.Open();
        if (isNew) Seed(c);
        return c;
    }

    void Seed(SqliteConnection c)
    {
        Run(c, Tables);
        string Later(string hours) => Now.AddHours(double.Parse(hours, CultureInfo.InvariantCulture)).ToString(TimeFormat, CultureInfo.InvariantCulture);
        foreach (string[] f in seed.Select(line => line.Split(' ', StringSplitOptions.RemoveEmptyEntries)).Where(f => f.Length > 1))
        {
            if (f[0] == "checkers")
            {
                string[] values = f[1].Split(';');
                for (int i = 0; i < values.Length; i++) Run(c, "INSERT INTO checkers VALUES ($0, $1)", i, values[i]);
            }
            else if (f[0] == "round") Run(c, "INSERT INTO lightning_rounds VALUES ($0, $1, $2, $3, $4, $5, $6)", f[1], f[2], f[3], f[4], f[5], Later(f[6]), Later(f[7]));
            else if (f[0] == "listing") Run(c, Insert, f[1..12].Append(Later(f[12])).ToArray());
        }
    }

    static SqliteCommand Command(SqliteConnection c, string sql, object[] values)
    {
        SqliteCommand command = c.CreateCommand();
        command.CommandText = sql;
        for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("$" + i, values[i] ?? DBNull.Value);
        return command;
    }

    static int Run(SqliteConnection c, string sql, params object[] values)
    {
        using SqliteCommand command = Command(c, sql, values);
        return command.ExecuteNonQuery();
    }

    static List<object[]> Query(SqliteConnection c, string sql, params object[] values)
    {
        using SqliteCommand command = Command(c, sql, values);
        using SqliteDataReader reader = command.ExecuteReader();
        var rows = new List<object[]>();
        while (reader.Read())
        {
            var row = new object[reader.FieldCount];
            reader.GetValues(row);
            rows.Add(row);
        }
        return rows;
    }

    // Rows as TransferItemTag reads them: fields 0-16 joined by '/', each row ended by ';' (NULL as "").
    static string Rows(SqliteConnection c, string sql, params object[] values)
    {
        using SqliteCommand command = Command(c, sql, values);
        using SqliteDataReader reader = command.ExecuteReader();
        var rows = new StringBuilder();
        while (reader.Read()) rows.Append(string.Join("/", RowOrder.Select(name => reader[name]))).Append(';');
        return rows.ToString();
    }
}
