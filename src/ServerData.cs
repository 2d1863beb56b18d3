/// <summary>
/// The game server's addresses; address is the one setting. The server keeps its database and its credentials.
/// GetCheckers.php answers ints split by ';': 0 transfer market open (1) or closed (0),
/// 1 settings notice (1 shows the badge), 2 live giveaway id (-1 none),
/// 3 version of the update files under packsUrl (compared with SavesData.lastVersion).
/// </summary>
public class ServerData
{
    public static string address = "http://127.0.0.1:8088/";
    public static string mainUrl { get { return address; } }
    public static string editionUrl { get { return address + "edition/"; } }
    public static string imagesUrl { get { return address + "images/"; } }
    public static string packsUrl { get { return address + "packs/"; } }
}
