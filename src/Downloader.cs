/*
 * Walks a range of numbered player-card pages one per frame, parses each page's HTML into a card,
 * a player bio and club, nation and league records, files new or changed records into the loaded
 * collections and their packs, and then fetches any images not yet held. Start loads every
 * collection and moves two card types into packs. Update drives the crawl from counter, or in
 * check mode from cardToRefresh, and starts downloadFutCard, which parses the page, updates the
 * shared static state and advances the position; saveAll writes everything under path. Packs and
 * the wc collections track changes with a version list in which -1 marks an entry changed since it
 * was last saved: the first change raises the version once, and the -1 is replaced by the new
 * version when the run finishes or, for the wc list, when saveAll runs. Pressing Return pauses the
 * crawl and saves, or resumes it.
 */
using System;
using System.IO;
using System.Net;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A MonoBehaviour whose state is all static, so the crawl position, the flags and the loaded
/// collections are shared by every instance and by the static saveAll and correctValues.
/// </summary>
public class Downloader : MonoBehaviour
{
	// Start is called before the first frame update
	void Start()
	{
		// Base collections are read from the app's assets, while the packs and wc collections are
		// read from files under path, the same files saveAll writes back.
		playerBiosCollection = new PlayerBiosCollector();
		SaveManager.LoadBinFromAssets(ref playerBiosCollection, "PlayerBiosCollection");
		nationsCollection = new NationsCollector();
		SaveManager.LoadBinFromAssets(ref nationsCollection, "NationsCollection");
		clubsCollection = new ClubsCollector();
		SaveManager.LoadBinFromAssets(ref clubsCollection, "ClubsCollection");
		leaguesCollection = new LeaguesCollector();
		SaveManager.LoadBinFromAssets(ref leaguesCollection, "LeaguesCollection");
		futCardsCollection = new FUTCardsCollector();
		SaveManager.LoadBinFromAssets(ref futCardsCollection, "FUTCardsCollection");
		playerBiosIdTagsCollection = new IdTagsCollector();
		SaveManager.LoadBinFromAssets(ref playerBiosIdTagsCollection, "SortedPlayersByBaseFUTCardOverall");
		futCardsPacksCollection = new FUTCardsPacksCollector();
		SaveManager.LoadWithBinaryFormatter(ref futCardsPacksCollection, Path.Combine(path, "FUTCardsPacksCollection.txt"));
		FUTCardsPacksCollector.FUTCardsPack.idCounter = futCardsPacksCollection.list.Count;
		playerBiosPacksCollection = new PlayerBiosPacksCollector();
		SaveManager.LoadWithBinaryFormatter(ref playerBiosPacksCollection, Path.Combine(path, "PlayerBiosPacksCollection.txt"));
		PlayerBiosPacksCollector.PlayerBiosPack.idCounter = playerBiosPacksCollection.list.Count;

		wcNationsCollection = new NationsCollector();
		SaveManager.LoadWithBinaryFormatter(ref wcNationsCollection, Path.Combine(path, "WorldCup/WCNationsCollection.txt"));
		wcClubsCollection = new ClubsCollector();
		SaveManager.LoadWithBinaryFormatter(ref wcClubsCollection, Path.Combine(path, "WorldCup/WCClubsCollection.txt"));
		wcLeaguesCollection = new LeaguesCollector();
		SaveManager.LoadWithBinaryFormatter(ref wcLeaguesCollection, Path.Combine(path, "WorldCup/WCLeaguesCollection.txt"));
		wcPlayerBiosCollection = new PlayerBiosCollector();
		SaveManager.LoadWithBinaryFormatter(ref wcPlayerBiosCollection, Path.Combine(path, "WorldCup/WCPlayerBiosCollection.txt"));
		wcCollectionsVersions = new IntegersCollector();
		SaveManager.LoadWithBinaryFormatter(ref wcCollectionsVersions, Path.Combine(path, "WorldCup/WCCollectionsVersions.txt"));
		// The four entries hold the saved versions of the wc nations, clubs, leagues and bios
		// lists, in that order, as saveAll writes them; a freshly created empty list gets four
		// zeros here so those indices exist.
		if (wcCollectionsVersions.list.Count != 4)
		{
			wcCollectionsVersions.list.AddRange(new int[] { 0, 0, 0, 0 });
		}
		PlayerPrefs.SetInt(savedCounterString, startCounter);
		startCounter = PlayerPrefs.GetInt(savedCounterString, 0);
		isDownloadActive = true;
		canGo = true;
		// Keeps the object, and so the coroutines it starts, alive across scene loads.
		DontDestroyOnLoad(gameObject);
		

		// Cards of type 13, and then of type 30, are moved out of the base collection into a pack.
		// If a pack already holds that type, they are appended to the first such pack, its version
		// is raised and its entry is marked -1; otherwise a new pack holding just them is added
		// with a -1 entry. Afterwards no card of either type is left in the base collection.
		if (futCardsCollection.list.Exists(fc => fc.Card.Id == 13))
		{
			FUTCardsPacksCollector.FUTCardsPack fUTCardsPack = new FUTCardsPacksCollector.FUTCardsPack(new FUTCardsCollector());
			List<FUTCard> list = futCardsCollection.list.FindAll(fc => fc.Card.Id == 13);
			if (futCardsPacksCollection.list.Exists(fcp => fcp.futCardsCollection.list.Exists(fc => fc.Card.Id == 13)))
			{
				fUTCardsPack = futCardsPacksCollection.list.Find(fcp => fcp.futCardsCollection.list.Exists(fc => fc.Card.Id == 13));
				fUTCardsPack.futCardsCollection.list.AddRange(list);
				fUTCardsPack.version++;
				futCardsPacksCollection.versionsCollection.list[futCardsPacksCollection.list.IndexOf(fUTCardsPack)] = -1;
			}
			else
			{
				fUTCardsPack.futCardsCollection.list.AddRange(list);
				futCardsPacksCollection.list.Add(fUTCardsPack);
				futCardsPacksCollection.versionsCollection.list.Add(-1);
			}
			futCardsCollection.list.RemoveAll(fc => fc.Card.Id == 13);
		}
		if (futCardsCollection.list.Exists(fc => fc.Card.Id == 30))
		{
			FUTCardsPacksCollector.FUTCardsPack fUTCardsPack = new FUTCardsPacksCollector.FUTCardsPack(new FUTCardsCollector());
			List<FUTCard> list = futCardsCollection.list.FindAll(fc => fc.Card.Id == 30);
			if (futCardsPacksCollection.list.Exists(fcp => fcp.futCardsCollection.list.Exists(fc => fc.Card.Id == 30)))
			{
				fUTCardsPack = futCardsPacksCollection.list.Find(fcp => fcp.futCardsCollection.list.Exists(fc => fc.Card.Id == 30));
				fUTCardsPack.futCardsCollection.list.AddRange(list);
				fUTCardsPack.version++;
				futCardsPacksCollection.versionsCollection.list[futCardsPacksCollection.list.IndexOf(fUTCardsPack)] = -1;
			}
			else
			{
				fUTCardsPack.futCardsCollection.list.AddRange(list);
				futCardsPacksCollection.list.Add(fUTCardsPack);
				futCardsPacksCollection.versionsCollection.list.Add(-1);
			}
			futCardsCollection.list.RemoveAll(fc => fc.Card.Id == 30);
		}
		// Gathers every pack card of type 13 or 30. The list holds the same card objects as the
		// packs, so a later copy of ratings into a dynamic card changes the pack's own card.
		dynamicCards = new List<FUTCard>();
		foreach (FUTCardsPacksCollector.FUTCardsPack futCardsPack in futCardsPacksCollection.list)
		{
			dynamicCards.AddRange(futCardsPack.futCardsCollection.list.FindAll(fc => fc.Card.Id == 13 || fc.Card.Id == 30));
		}

		// checkOldCards picks the mode: when it is set, the crawl revisits base cards whose stats
		// are not available, in list order; otherwise it starts at startCounter.
		if (checkOldCards)
		{
			cardToRefresh = futCardsCollection.list.FindAll(fc => !fc.AreStatsAvailable);
		}
		else
		{
			counter = startCounter;
		}
	}

	/// <summary>
	/// Page address of the current target: the id in counter, or during a ratings refresh the id of
	/// the card at indexer in ratingsRefreshCards once that list exists. With counter 60840 the
	/// address is pagesHost followed by "18/players/60840/".
	/// </summary>
	private string LinkString
	{
		get
		{
			if(!isRatingsRefresh)
			{
				return pagesHost + "18/players/" + counter.ToString() + "/";
			}
			else
			{
				if (ratingsRefreshCards != null)
				{
					return pagesHost + "18/players/" + ratingsRefreshCards[indexer].id.ToString() + "/";
				}
				else
				{
					return pagesHost + "18/players/" + counter.ToString() + "/";
				}
			}
		}
	}
	// The developer tools' settings: output folder, player-pages host and image host.
	public static string path = "C:/Users/user/Desktop/Chemistry Master Project/Databases/CM18New/";
	public static string pagesHost = "https://www.futhead.com/";
	public static string imagesHost = "https://futhead.cursecdn.com/";
	public static PlayerBiosCollector playerBiosCollection;
	public static NationsCollector nationsCollection;
	public static ClubsCollector clubsCollection;
	public static LeaguesCollector leaguesCollection;
	public static FUTCardsCollector futCardsCollection;
	public static IdTagsCollector playerBiosIdTagsCollection;
	public static FUTCardsPacksCollector futCardsPacksCollection;
	public static PlayerBiosPacksCollector playerBiosPacksCollection;
	public static NationsCollector wcNationsCollection;
	public static ClubsCollector wcClubsCollection;
	public static LeaguesCollector wcLeaguesCollection;
	public static PlayerBiosCollector wcPlayerBiosCollection;
	public static IntegersCollector wcCollectionsVersions;
	/// <summary>
	/// The crawl covers ids from startCounter through finalCounter inclusive, because Update stops
	/// only once counter passes finalCounter: 60833 to 60854 is 22 pages.
	/// </summary>
	public static int startCounter = 60833;
	public static int finalCounter = 60854;
	/// <summary>
	/// PlayerPrefs key under which counter is stored at each save and on each missing page.
	/// </summary>
	private static string savedCounterString = "counter";
	/// <summary>
	/// Current page id. downloadFutCard advances it after a parsed or skipped page, and Update
	/// advances it on a missing page or on a page whose parse threw.
	/// </summary>
	private static int counter;
	private static bool isDownloadActive;
	/// <summary>
	/// False from just after a page is fetched until it has been parsed, so Update sees it false
	/// only when parsing threw.
	/// </summary>
	private static bool canGo;
	private static bool checkOldCards;
	private static List<FUTCard> dynamicCards;
	/// <summary>
	/// Base cards to revisit in check mode, walked by indexer.
	/// </summary>
	private static List<FUTCard> cardToRefresh;
	/// <summary>
	/// The current player's other cards that are fetched again during a ratings refresh; null
	/// between players.
	/// </summary>
	private static List<FUTCard> ratingsRefreshCards;
	/// <summary>
	/// Position in cardToRefresh in check mode, or in ratingsRefreshCards during a ratings refresh.
	/// </summary>
	private static int indexer;
	/// <summary>
	/// When set, every parsed card downloads its player image even if another card already uses
	/// that image id.
	/// </summary>
	private static bool refreshPlayerImage;
	/// <summary>
	/// Starts false, so the first card of a run that belongs in no pack opens a new card pack, and
	/// every later such card joins that pack.
	/// </summary>
	private static bool hasNewFUTCardsPackBeenCreated;
	/// <summary>
	/// Starts true and is only ever set true, so a new bios pack is made only when there are no
	/// bios packs at all; otherwise new bios go into the last pack.
	/// </summary>
	private static bool hasNewPlayerBiosPackBeenCreated = true;
	private static bool isRatingsRefresh;



	// Update is called once per frame
	void Update()
	{
		// Return toggles the crawl, and pausing it also saves everything at once.
		if (Input.GetKeyDown(KeyCode.Return))
		{
			if (isDownloadActive)
			{
				isDownloadActive = false;
				saveAll();
			}
			else
			{
				isDownloadActive = true;
			}
		}
		if (!checkOldCards)
		{
			// A page that threw while it was parsed left canGo false: its id is skipped, as a
			// missing page is, so the same id is not fetched again every frame.
			if (!canGo)
			{
				counter++;
				canGo = true;
			}
			// End of the range, reached only once no ratings refresh has cards of the current
			// player left. Crawling stops, and every pack card whose league differs from the
			// league of its club in the base clubs collection is given the club's league. Each
			// pack marked -1 then gets its new version written into the versions list before
			// saving. For example, a pack stored at version 4 that changed this run has version 5
			// and entry -1, and leaves with entry 5.
			if (counter > finalCounter && isDownloadActive && ratingsRefreshCards == null)
			{
				isDownloadActive = false;
				for (int j = 0; j < futCardsPacksCollection.versionsCollection.list.Count; j++)
				{
					foreach (FUTCard futCard in futCardsPacksCollection.list[j].futCardsCollection.list)
					{
						Club club = clubsCollection.getItemById(futCard.clubId);
						if (club != null && futCard.leagueId != club.leagueId)
						{
							// Marks the pack as changed only once; a pack that is already marked
							// already has its raised version.
							if (futCardsPacksCollection.versionsCollection.list[j] != -1)
							{
								futCardsPacksCollection.versionsCollection.list[j] = -1;
								futCardsPacksCollection.list[j].version++;
							}
							futCard.leagueId = club.leagueId;
						}
					}
					if (futCardsPacksCollection.versionsCollection.list[j] == -1)
					{
						futCardsPacksCollection.versionsCollection.list[j] = futCardsPacksCollection.list[j].version;
					}
				}
				// Bios packs get the same replacement of -1 by their version, but their contents
				// are not reconciled.
				for (int k = 0; k < playerBiosPacksCollection.versionsCollection.list.Count; k++)
				{
					if (playerBiosPacksCollection.versionsCollection.list[k] == -1)
					{
						playerBiosPacksCollection.versionsCollection.list[k] = playerBiosPacksCollection.list[k].version;
					}
				}
				saveAll();
				print("Done");
			}
			bool startDownload = true;
			if (!isDownloadActive)
			{
				startDownload = false;
			}
			// The page is fetched here only to test it: the text is discarded, and downloadFutCard
			// fetches it again. A WebException whose message holds "404" skips the id and stores
			// the new counter. Any other failure prints the message and leaves counter alone, so
			// the same id is tried on the next frame.
			if (canGo && isDownloadActive)
			{
				try
				{
						webClientString(LinkString);
				}
				catch (WebException ex)
				{
					if (ex.Message.Contains("404"))
					{
						startDownload = false;
						counter++;
						PlayerPrefs.SetInt(savedCounterString, counter);
					}
					else if (ex != null)
					{
						print(ex.Message);
						startDownload = false;
					}
				}
			}
			// These two ids are stepped over. A coroutine runs up to its first yield inside
			// StartCoroutine, so a download started below in the same frame fetches the following
			// id.
			if ((counter == 47458 || counter == 47462))
			{
				counter++;
			}
			// downloadFutCard does all its fetching and parsing before its first yield, so one
			// page is handled per frame, and canGo is already true again when StartCoroutine
			// returns unless parsing threw.
			if (startDownload)
			{
				StartCoroutine(downloadFutCard());
			}
		}
		else
		{
			// In check mode the card whose page threw is passed over the same way.
			if (!canGo)
			{
				indexer++;
				canGo = true;
			}
			// Check mode ends once indexer passes the last card: the mode switches off, everything
			// is saved and the crawl restarts at startCounter. With an empty cardToRefresh, this
			// happens on the first active frame.
			if(indexer >= cardToRefresh.Count && isDownloadActive)
			{
				checkOldCards = false;
				saveAll();
				counter = startCounter;
				print("1st phase Done");
			}
			if(indexer < cardToRefresh.Count)
			{
				// counter carries the id of the card being checked, so both LinkString and the
				// card id chosen in downloadFutCard use it.
				counter = cardToRefresh[indexer].id;
			}
			bool startDownload = true;
			if (!isDownloadActive)
			{
				startDownload = false;
			}
			if (canGo && isDownloadActive)
			{
				try
				{
						webClientString(LinkString);
				}
				catch (WebException ex)
				{
					if (ex.Message.Contains("404"))
					{
						startDownload = false;
						counter++;
						PlayerPrefs.SetInt(savedCounterString, counter);
					}
					else if (ex != null)
					{
						startDownload = false;
					}
				}
			}
			if (startDownload)
			{
				StartCoroutine(downloadFutCard());
			}
		}
	}

	/// <summary>
	/// Shows the id being fetched: the current ratings-refresh card when there is one, otherwise
	/// counter.
	/// </summary>
	private void OnGUI()
	{
		if(!isRatingsRefresh)
		{
			GUILayout.Label(counter.ToString());
		}
		else
		{
			if (ratingsRefreshCards != null && indexer < ratingsRefreshCards.Count)
			{
				GUILayout.Label(ratingsRefreshCards[indexer].id.ToString());
			}
			else
			{
				GUILayout.Label(counter.ToString());
			}
		}
	}

	/// <summary>
	/// Writes every collection to disk under path, with correctValues run first so that its change
	/// is part of what is saved. Base collections go to the Xmls folder after "amp;" is stripped
	/// from names, which turns an escaped "A &amp;amp; B" into "A &amp; B". The wc collections and
	/// both pack kinds are written twice, once with the binary formatter and once through
	/// SaveManager.Save, and each pack also goes to its own pair of files named by its id, such as
	/// FUTCardsPack7.txt and FUTCardsPack7.xml.
	/// </summary>
	private static void saveAll()
	{
		correctValues();
		SaveManager.SaveWithBinaryFormatter(playerBiosCollection, Path.Combine(path, "Xmls/PlayerBiosCollection.txt"));
		foreach (Nation nation in nationsCollection.list)
		{
			nation.name = nation.name.Replace("amp;", string.Empty);
		}
		SaveManager.SaveWithBinaryFormatter(nationsCollection, Path.Combine(path, "Xmls/NationsCollection.txt"));
		foreach (Club club in clubsCollection.list)
		{
			club.name = club.name.Replace("amp;", string.Empty);
		}
		SaveManager.SaveWithBinaryFormatter(clubsCollection, Path.Combine(path, "Xmls/ClubsCollection.txt"));
		foreach (League league in leaguesCollection.list)
		{
			league.name = league.name.Replace("amp;", string.Empty);
		}
		SaveManager.SaveWithBinaryFormatter(leaguesCollection, Path.Combine(path, "Xmls/LeaguesCollection.txt"));
		SaveManager.SaveWithBinaryFormatter(futCardsCollection, Path.Combine(path, "Xmls/FUTCardsCollection.txt"));

		SaveManager.SaveWithBinaryFormatter(wcNationsCollection, Path.Combine(path, "WorldCup/WCNationsCollection.txt"));
		SaveManager.SaveWithBinaryFormatter(wcClubsCollection, Path.Combine(path, "WorldCup/WCClubsCollection.txt"));
		SaveManager.SaveWithBinaryFormatter(wcLeaguesCollection, Path.Combine(path, "WorldCup/WCLeaguesCollection.txt"));
		SaveManager.SaveWithBinaryFormatter(wcPlayerBiosCollection, Path.Combine(path, "WorldCup/WCPlayerBiosCollection.txt"));
		SaveManager.Save(wcNationsCollection, Path.Combine(path, "WorldCup/WCNationsCollection.xml"));
		SaveManager.Save(wcClubsCollection, Path.Combine(path, "WorldCup/WCClubsCollection.xml"));
		SaveManager.Save(wcLeaguesCollection, Path.Combine(path, "WorldCup/WCLeaguesCollection.xml"));
		SaveManager.Save(wcPlayerBiosCollection, Path.Combine(path, "WorldCup/WCPlayerBiosCollection.xml"));
		// Copying the collection versions over the four entries clears any -1 marks, so the first
		// change after a save raises a wc collection's version again.
		wcCollectionsVersions.list[0] = wcNationsCollection.version;
		wcCollectionsVersions.list[1] = wcClubsCollection.version;
		wcCollectionsVersions.list[2] = wcLeaguesCollection.version;
		wcCollectionsVersions.list[3] = wcPlayerBiosCollection.version;
		SaveManager.SaveWithBinaryFormatter(wcCollectionsVersions, Path.Combine(path, "WorldCup/WCCollectionsVersions.txt"));
		SaveManager.Save(wcCollectionsVersions, Path.Combine(path, "WorldCup/WCCollectionsVersions.xml"));

		// These calls take the card and bio collections together with the packs, before
		// PackListsCollector builds its lists from the card collection and the sorted id tags. The
		// pack version lists are then written as they stand, -1 marks included.
		futCardsCollection.addFutCardsPacks(futCardsPacksCollection);
		playerBiosCollection.addPlayerBiosPacks(playerBiosPacksCollection, wcPlayerBiosCollection);
		PackListsCollector.createAndSave(futCardsCollection, playerBiosIdTagsCollection);
		SaveManager.SaveWithBinaryFormatter(futCardsPacksCollection, Path.Combine(path, "FUTCardsPacksCollection.txt"));
		SaveManager.Save(futCardsPacksCollection, Path.Combine(path, "FUTCardsPacksCollection.xml"));
		SaveManager.SaveWithBinaryFormatter(futCardsPacksCollection.versionsCollection, Path.Combine(path, "FUTCardsPacksVersions.txt"));
		SaveManager.Save(futCardsPacksCollection.versionsCollection, Path.Combine(path, "FUTCardsPacksVersions.xml"));
		foreach (FUTCardsPacksCollector.FUTCardsPack fUTCardsPack in futCardsPacksCollection.list)
		{
			SaveManager.SaveWithBinaryFormatter(fUTCardsPack, Path.Combine(path, "FUTCardsPack" + fUTCardsPack.id.ToString() + ".txt"));
			SaveManager.Save(fUTCardsPack, Path.Combine(path, "FUTCardsPack" + fUTCardsPack.id.ToString() + ".xml"));
		}
		SaveManager.SaveWithBinaryFormatter(playerBiosPacksCollection, Path.Combine(path, "PlayerBiosPacksCollection.txt"));
		SaveManager.Save(playerBiosPacksCollection, Path.Combine(path, "PlayerBiosPacksCollection.xml"));
		SaveManager.SaveWithBinaryFormatter(playerBiosPacksCollection.versionsCollection, Path.Combine(path, "PlayerBiosPacksVersions.txt"));
		SaveManager.Save(playerBiosPacksCollection.versionsCollection, Path.Combine(path, "PlayerBiosPacksVersions.xml"));
		foreach (PlayerBiosPacksCollector.PlayerBiosPack playerBiosPack in playerBiosPacksCollection.list)
		{
			SaveManager.SaveWithBinaryFormatter(playerBiosPack, Path.Combine(path, "PlayerBiosPack" + playerBiosPack.id.ToString() + ".txt"));
			SaveManager.Save(playerBiosPack, Path.Combine(path, "PlayerBiosPack" + playerBiosPack.id.ToString() + ".xml"));
		}

		PlayerPrefs.SetInt(savedCounterString, counter);
	}

	/// <summary>
	/// Saves every 300 seconds of real time, unaffected by Time.timeScale, by starting itself again
	/// after each save.
	/// </summary>
	private IEnumerator saveAutomatically()
	{
		yield return new WaitForSecondsRealtime(300.0f);
		saveAll();
		StartCoroutine(saveAutomatically());
	}

	/// <summary>
	/// Fetches the page for LinkString, parses it, files the results, advances the crawl and, one
	/// frame later, starts any image downloads. Everything before its first yield runs inside the
	/// StartCoroutine call.
	/// </summary>
	private IEnumerator downloadFutCard()
	{
		string str = webClientString(LinkString);
		// Set again once the page is parsed; Update skips the id if parsing throws first.
		canGo = false;
		print(LinkString);
		// Unescaping &lt; and &gt; lets the markers below match markup that the page shows in
		// escaped form.
		str = str.Replace("&lt;", "<").Replace("&gt;", ">");
		// Pages that show a community vote or the placeholder no-player image hold no card; they
		// are skipped without parsing, and only indexer or counter moves on.
		if (!str.Contains("Community Vote") && !str.Contains("https://futhead.cursecdn.com/static/img/no_player.png"))
		{
			string playerId = StringUtls.searchValueAfterString(ref str, "<a href=\"/players/");
			string playerPictureId = playerId;
			// The folder of the card image decides the picture id. Images in players_alt and
			// players_worldcup use their own file names, with the leading "p" of an alt name left
			// out by the marker; otherwise the name in the players folder is used. Card types 5
			// and below later reset it to the player id.
			if (!StringUtls.searchWordBeforeString(ref str, "<span class=\"flair pull-left hidden-xs\">\n            <img src=\"https://futhead.cursecdn.com/static/img/18/", ".png\">").Contains("players_alt"))
			{
				if (!StringUtls.searchWordBeforeString(ref str, "<span class=\"flair pull-left hidden-xs\">\n            <img src=\"https://futhead.cursecdn.com/static/img/18/", ".png\">").Contains("players_worldcup"))
				{
					playerPictureId = StringUtls.searchWordBeforeString(ref str, "<span class=\"flair pull-left hidden-xs\">\n            <img src=\"https://futhead.cursecdn.com/static/img/18/players/", ".png\">");
				}
				else
				{
					playerPictureId = StringUtls.searchWordBeforeString(ref str, "<span class=\"flair pull-left hidden-xs\">\n            <img src=\"https://futhead.cursecdn.com/static/img/18/players_worldcup/", ".png\">");
				}
			}
			else
			{
				playerPictureId = StringUtls.searchWordBeforeString(ref str, "<span class=\"flair pull-left hidden-xs\">\n            <img src=\"https://futhead.cursecdn.com/static/img/18/players_alt/p", ".png\">");
			}

			string fullName = StringUtls.searchUntilClosingChar(ref str, "<div class=\"font-16 fh-red\">\n                <a href=\"/players/" + playerId + "/\">");
			string cardName = StringUtls.searchUntilClosingChar(ref str, "<div class=\"playercard-name\">");
			int overall = System.Convert.ToInt32(StringUtls.searchUntilClosingChar(ref str, "<div class=\"playercard-rating\">"));
			string role = StringUtls.searchUntilClosingChar(ref str, "<div class=\"playercard-position\">");
			string newRoleString = string.Empty;
			// Keeps only the capital ASCII letters of the position text, so "ST" surrounded by
			// spaces and a line break becomes "ST".
			char[] charList = role.ToCharArray();
			foreach (char ch in charList)
			{
				if(ch >= 'A' && ch <= 'Z')
				{
					newRoleString += ch;
				}
			}
			role = newRoleString;
			string clubSubstring = StringUtls.searchUntilClosingChar(ref str, "<div class=\"playercard-club\">", '>');
			int clubId = System.Convert.ToInt32(StringUtls.searchValueAfterString(ref clubSubstring, "data-src=\"https://futhead.cursecdn.com/static/img/18/clubs/"));
			string nationSubstring = StringUtls.searchUntilClosingChar(ref str, "<div class=\"playercard-nation\">", '>');
			int nationId = System.Convert.ToInt32(StringUtls.searchValueAfterString(ref nationSubstring, "data-src=\"https://futhead.cursecdn.com/static/img/18/nations/"));
			string cardType = StringUtls.searchWordBeforeString(ref str, "<div class=\"player-cards\" style=\"background: transparent;\">\n                            <div class=\"playercard", " text");
			// The six face attributes are read with getStat when the page has attr1 stats;
			// otherwise they come from the attr divs of the card itself.
			int[] attributes = new int[6];
			if (StringUtls.getStat(ref str, "attr1") != string.Empty)
			{
				attributes[0] = System.Convert.ToInt32(StringUtls.getStat(ref str, "attr1"));
				attributes[1] = System.Convert.ToInt32(StringUtls.getStat(ref str, "attr2"));
				attributes[2] = System.Convert.ToInt32(StringUtls.getStat(ref str, "attr3"));
				attributes[3] = System.Convert.ToInt32(StringUtls.getStat(ref str, "attr4"));
				attributes[4] = System.Convert.ToInt32(StringUtls.getStat(ref str, "attr5"));
				attributes[5] = System.Convert.ToInt32(StringUtls.getStat(ref str, "attr6"));
			}
			else
			{
				attributes[0] = System.Convert.ToInt32(StringUtls.searchValueUntilClosingChar(ref str, "<div class=\"playercard-attr playercard-attr1\">"));
				attributes[1] = System.Convert.ToInt32(StringUtls.searchValueUntilClosingChar(ref str, "<div class=\"playercard-attr playercard-attr2\">"));
				attributes[2] = System.Convert.ToInt32(StringUtls.searchValueUntilClosingChar(ref str, "<div class=\"playercard-attr playercard-attr3\">"));
				attributes[3] = System.Convert.ToInt32(StringUtls.searchValueUntilClosingChar(ref str, "<div class=\"playercard-attr playercard-attr4\">"));
				attributes[4] = System.Convert.ToInt32(StringUtls.searchValueUntilClosingChar(ref str, "<div class=\"playercard-attr playercard-attr5\">"));
				attributes[5] = System.Convert.ToInt32(StringUtls.searchValueUntilClosingChar(ref str, "<div class=\"playercard-attr playercard-attr6\">"));
			}
			int skillMoves = 1;
			int weakFoot = 1;
			string strongFoot = string.Empty;
			int age = 0;
			int height = 0;
			string workrates = string.Empty;
			string traits = string.Empty;
			string specialities = string.Empty;
			// Outfield pages fill slots 0 to 28, and goalkeeper pages fill slots 0, 1 and 29 to
			// 33; every other slot stays 0.
			int[] stats = new int[34];
			bool isGoalkeeper = false;
			for (int i = 0; i < stats.Length; i++)
			{
				stats[i] = 0;
			}
			// A page without "acceleration" is treated as a goalkeeper's.
			if (str.Contains("acceleration"))
			{
				string earlyToken = string.Empty;
				int composureValueIndex = 0;
				string extraCompValue = string.Empty;
				// Composure is read separately as the two characters after the first
				// "pull-right\">" that follows its title. If the page has none, stats slot 19 is
				// copied from a base card of the same player, or stays 0 when there is no such
				// card.
				if (str.IndexOf("<span class=\"player-stat-title\">Composure</span>") != -1)
				{
					earlyToken = "pull-right\">";
					composureValueIndex = str.IndexOf(earlyToken, str.IndexOf("<span class=\"player-stat-title\">Composure</span>"));
					extraCompValue = str.Substring(composureValueIndex + earlyToken.Length, 2);
				}
				stats[0] = System.Convert.ToInt32(StringUtls.getStat(ref str, "acceleration"));
				stats[1] = System.Convert.ToInt32(StringUtls.getStat(ref str, "sprintspeed"));
				stats[2] = System.Convert.ToInt32(StringUtls.getStat(ref str, "positioning"));
				stats[3] = System.Convert.ToInt32(StringUtls.getStat(ref str, "finishing"));
				stats[4] = System.Convert.ToInt32(StringUtls.getStat(ref str, "shotpower"));
				stats[5] = System.Convert.ToInt32(StringUtls.getStat(ref str, "longshots"));
				stats[6] = System.Convert.ToInt32(StringUtls.getStat(ref str, "volleys"));
				stats[7] = System.Convert.ToInt32(StringUtls.getStat(ref str, "penalties"));
				stats[8] = System.Convert.ToInt32(StringUtls.getStat(ref str, "vision"));
				stats[9] = System.Convert.ToInt32(StringUtls.getStat(ref str, "crossing"));
				stats[10] = System.Convert.ToInt32(StringUtls.getStat(ref str, "freekickaccuracy"));
				stats[11] = System.Convert.ToInt32(StringUtls.getStat(ref str, "shortpassing"));
				stats[12] = System.Convert.ToInt32(StringUtls.getStat(ref str, "longpassing"));
				stats[13] = System.Convert.ToInt32(StringUtls.getStat(ref str, "curve"));
				stats[14] = System.Convert.ToInt32(StringUtls.getStat(ref str, "agility"));
				stats[15] = System.Convert.ToInt32(StringUtls.getStat(ref str, "balance"));
				stats[16] = System.Convert.ToInt32(StringUtls.getStat(ref str, "reactions"));
				stats[17] = System.Convert.ToInt32(StringUtls.getStat(ref str, "ballcontrol"));
				stats[18] = System.Convert.ToInt32(StringUtls.getStat(ref str, "dribbling"));
				if (extraCompValue != string.Empty)
				{
					stats[19] = System.Convert.ToInt32(extraCompValue);
				}
				else if (futCardsCollection.list.Find(fc => fc.playerBioId.ToString() == playerId) != null)
				{
					stats[19] = futCardsCollection.list.Find(fc => fc.playerBioId.ToString() == playerId).stats[19];
				}
				else
				{
					stats[19] = 0;
				}
				stats[20] = System.Convert.ToInt32(StringUtls.getStat(ref str, "interceptions"));
				stats[21] = System.Convert.ToInt32(StringUtls.getStat(ref str, "headingaccuracy"));
				stats[22] = System.Convert.ToInt32(StringUtls.getStat(ref str, "marking"));
				stats[23] = System.Convert.ToInt32(StringUtls.getStat(ref str, "standingtackle"));
				stats[24] = System.Convert.ToInt32(StringUtls.getStat(ref str, "slidingtackle"));
				stats[25] = System.Convert.ToInt32(StringUtls.getStat(ref str, "jumping"));
				stats[26] = System.Convert.ToInt32(StringUtls.getStat(ref str, "stamina"));
				stats[27] = System.Convert.ToInt32(StringUtls.getStat(ref str, "strength"));
				stats[28] = System.Convert.ToInt32(StringUtls.getStat(ref str, "aggression"));
			}
			else
			{
				// Goalkeeper mapping: attribute 4 fills both slot 0 and slot 1, and attributes 0,
				// 1, 2, 5 and 3 go to slots 29 to 33 in that order.
				stats[0] = attributes[4];
				stats[1] = attributes[4];
				stats[29] = attributes[0];
				stats[30] = attributes[1];
				stats[31] = attributes[2];
				stats[32] = attributes[5];
				stats[33] = attributes[3];
				isGoalkeeper = true;
			}
			
			// Bio details are parsed only for players not in the base bios collection. For a
			// player already there, only its versions array is updated below, so the default
			// values set above are never stored.
			if (!playerBiosCollection.list.Exists(pb => pb.id.ToString() == playerId))
			{
				if (!isGoalkeeper)
				{
					// Goalkeepers keep skill moves and weak foot at 1.
					skillMoves = System.Convert.ToInt32(StringUtls.onlyDigits(StringUtls.searchWordBeforeString(ref str, "<div class=\"playercard-skill-move\">", "<")));
					weakFoot = System.Convert.ToInt32(StringUtls.onlyDigits(StringUtls.searchWordBeforeString(ref str, "<div class=\"playercard-weak-foot\">", "<")));
				}
				strongFoot = StringUtls.searchWordBeforeString(ref str, "<div class=\"col-xs-7\">Strong Foot</div>\n                                    <div class=\"col-xs-5 player-sidebar-value\">", "<");
				string strAge = StringUtls.onlyDigits(StringUtls.searchWordBeforeString(ref str, "<div class=\"col-xs-7\">Age</div>\n                                    <div class=\"col-xs-5 player-sidebar-value\">", "-"));
				// Age keeps at most the first two digits found before the "-": the digits "2419"
				// give 24, and no digits leave age at 0.
				strAge = strAge.Substring(0, Mathf.Min(strAge.Length, 2));
				if (strAge != string.Empty)
				{
					age = System.Convert.ToInt32(strAge);
				}
				
				
				
				string strHeight = StringUtls.onlyDigits(StringUtls.searchWordBeforeString(ref str, "<div class=\"col-xs-7\">Height</div>\n                                    <div class=\"col-xs-5 player-sidebar-value\">", "cm"));
				if(strHeight != string.Empty)
				{
					height = System.Convert.ToInt32(strHeight);
				}
				workrates = StringUtls.searchWordBeforeString(ref str, "<div class=\"col-xs-7\">Workrates</div>\n                                    <div class=\"col-xs-5 player-sidebar-value\">", "<");
				if (str.Contains(">Traits<"))
				{
					traits = StringUtls.searchWordBeforeString(ref str, "Traits</h4>\n                            <p>", "</p>");
				}
				if (str.Contains(">Specialities<"))
				{
					specialities = "\"" + StringUtls.searchWordBeforeString(ref str, "Specialities</h4>\n                            <p>", "</p>");
				}
			}
			string clubLinkName = StringUtls.searchWordBeforeString(ref str, "<a class=\"futhead-link\" href=\"/18/clubs/", "/\">");
			string clubName = StringUtls.searchWordBeforeString(ref str, "<a class=\"futhead-link\" href=\"/18/clubs/" + clubLinkName + "/\">", "</a>");
			int leagueId = 0;
			// leagueId stays 0 when the page shows no league image.
			if (str.Contains("src=\"https://futhead.cursecdn.com/static/img/18/leagues/"))
			{
				leagueId = System.Convert.ToInt32(StringUtls.onlyDigits(StringUtls.searchValueAfterString(ref str, "src=\"https://futhead.cursecdn.com/static/img/18/leagues/")));
			}
			string leagueLinkName = StringUtls.searchWordBeforeString(ref str, "<a class=\"futhead-link\" href=\"/18/leagues/", "/\">");
			string leagueName = StringUtls.searchWordBeforeString(ref str, "<a class=\"futhead-link\" href=\"/18/leagues/" + leagueLinkName + "/\">", "</a>");
			string nationLinkName = StringUtls.searchWordBeforeString(ref str, "<a class=\"futhead-link\" href=\"/18/nations/", "/\">");
			string nationName = StringUtls.searchWordBeforeString(ref str, "<a class=\"futhead-link\" href=\"/18/nations/" + nationLinkName + "/\">", "</a>");
			// versions collects every data-form id on the page, in page order, by moving start
			// past each match, and it ends with counter. With forms 101 and 205 on the page and
			// counter 60840, it is {101, 205, 60840}.
			int[] versions = new int[0];
			int start = 0;
			string pathTo = "class=\"form-link display-inline-block\" data-form=\"";
			while(StringUtls.searchValueAfterString(ref str, pathTo, start) != string.Empty)
			{
				Array.Resize(ref versions, versions.Length + 1);
				versions[versions.Length - 1] = System.Convert.ToInt32(StringUtls.searchValueAfterString(ref str, pathTo, start));
				start = str.IndexOf(pathTo, start) + pathTo.Length;
			}
			Array.Resize(ref versions, versions.Length + 1);
			versions[versions.Length - 1] = counter;
			Nation nation = new Nation(nationId, nationName, nationLinkName);
			Club club = new Club(clubId, clubName, clubLinkName, leagueId);
			League league = new League(leagueId, leagueName, leagueLinkName);
			PlayerBio playerBio = new PlayerBio(System.Convert.ToInt32(playerId), fullName, cardName, nationId, skillMoves, weakFoot, strongFoot, age, height, workrates, traits, specialities, versions);
			fixPlayerBioNames(playerBio);
			// During a ratings refresh the card keeps the id of the card being refreshed instead
			// of counter.
			int futCardId = counter;
			if(isRatingsRefresh && ratingsRefreshCards != null)
			{
				futCardId = ratingsRefreshCards[indexer].id;
			}
			Card card = Card.getFromString(cardType);
			// Card types 5 and below use the player id as their picture id.
			if(card.Id <= 5)
			{
				playerPictureId = playerId;
			}
			FUTCard futCard = new FUTCard(System.Convert.ToInt32(playerId), futCardId, System.Convert.ToInt32(playerPictureId), overall, role, clubId, leagueId, cardType, attributes, stats);
			// These four card ids get fixed image ids in place of the parsed one.
			if(futCardId == 58038)
			{
				futCard.imageId = 67318853;
			}
			if (futCardId == 58183)
			{
				futCard.imageId = 184771868;
			}
			if (futCardId == 58615)
			{
				futCard.imageId = 84045341;
			}
			if (futCardId == 58639)
			{
				futCard.imageId = 134398062;
			}
			bool isWorldCupFUTCard = card.IsWorldCupCard;
			// wc cards store the nation id lowered by 1000000, and downloadImages adds it back for
			// the image address; a page nation id of 1000052 is stored as 52.
			if (isWorldCupFUTCard)
			{
				playerBio.nationId -= 1000000;
			}
			bool playerImageExists = true;
			bool clubExists = true;
			bool nationExists = true;
			bool leagueExists = true;
			// The bio goes to one of three places. A bio already in the base collection only gets
			// the card id appended to its versions if the id is missing. A wc bio replaces a
			// differing copy, or is added to the wc bios list. Any other bio replaces a differing
			// copy in its bios pack, or joins the last pack.
			if (playerBiosCollection.itemExistsInList(playerBio))
			{
				if (playerBiosCollection.getItemById(playerBio.id).versions == null)
				{
					playerBiosCollection.getItemById(playerBio.id).versions = new int[0];
				}
				if (!Array.Exists(playerBiosCollection.getItemById(playerBio.id).versions, i => i == futCard.id))
				{
					int[] bioVersions = playerBiosCollection.list.Find(pb => pb.id == playerBio.id).versions;
					Array.Resize(ref bioVersions, bioVersions.Length + 1);
					bioVersions[bioVersions.Length - 1] = futCard.id;
					playerBiosCollection.getItemById(playerBio.id).versions = bioVersions;
				}
			}
			else if (isWorldCupFUTCard)
			{
				if (wcPlayerBiosCollection.itemExistsInList(playerBio))
				{
					int index = wcPlayerBiosCollection.list.FindIndex(pb => pb.id == playerBio.id);
					PlayerBio existantPlayerBio = wcPlayerBiosCollection.list[index];
					if (!existantPlayerBio.equalParameters(playerBio))
					{
						wcPlayerBiosCollection.list[index] = playerBio;
						// The wc bios version rises only once between saves: entry 3 stays -1
						// until saveAll copies the version back.
						if (wcCollectionsVersions.list[3] != -1)
						{
							wcPlayerBiosCollection.version++;
							wcCollectionsVersions.list[3] = -1;
						}
					}
				}
				else
				{
					// A new wc bio forces its player image to download.
					playerImageExists = false;
					wcPlayerBiosCollection.list.Add(playerBio);
					if (wcCollectionsVersions.list[3] != -1)
					{
						wcPlayerBiosCollection.version++;
						wcCollectionsVersions.list[3] = -1;
					}
				}
			}
			else
			{
				int bioPackIndex = -1;
				if (playerBiosPacksCollection.list.Exists(e => e.playerBiosCollection.itemExistsInList(playerBio)))
				{
					bioPackIndex = playerBiosPacksCollection.list.FindIndex(e => e.playerBiosCollection.itemExistsInList(playerBio));
				}
				PlayerBiosPacksCollector.PlayerBiosPack bioPack = null;
				if (bioPackIndex != -1)
				{
					bioPack = playerBiosPacksCollection.list[bioPackIndex];
				}
				if (bioPack != null)
				{
					int pbIndex = bioPack.playerBiosCollection.list.FindIndex(pb => pb.id == playerBio.id);
					PlayerBio existentPlayerBio = bioPack.playerBiosCollection.list[pbIndex];
					if (!existentPlayerBio.equalParameters(playerBio))
					{
						// A pack stored at version 4 becomes version 5 on its first change and is
						// marked -1; later changes before the end of the run leave it at 5.
						if (playerBiosPacksCollection.versionsCollection.list[bioPackIndex] != -1)
						{
							bioPack.version = playerBiosPacksCollection.versionsCollection.list[bioPackIndex] + 1;
							playerBiosPacksCollection.versionsCollection.list[bioPackIndex] = -1;
						}
						bioPack.playerBiosCollection.list[pbIndex] = playerBio;
					}
				}
				else
				{
					if (!hasNewPlayerBiosPackBeenCreated || playerBiosPacksCollection.list.Count == 0)
					{
						playerBiosPacksCollection.versionsCollection.list.Add(-1);

						playerBiosPacksCollection.list.Add(new PlayerBiosPacksCollector.PlayerBiosPack(new PlayerBiosCollector()));
						hasNewPlayerBiosPackBeenCreated = true;
					}
					int lastBioPackIndex = playerBiosPacksCollection.list.Count - 1;
					if (playerBiosPacksCollection.versionsCollection.list[lastBioPackIndex] != -1)
					{
						playerBiosPacksCollection.list[lastBioPackIndex].version = playerBiosPacksCollection.versionsCollection.list[lastBioPackIndex] + 1;

						
						playerBiosPacksCollection.versionsCollection.list[lastBioPackIndex] = -1;
					}
					PlayerBiosPacksCollector.PlayerBiosPack playerBiosPack = playerBiosPacksCollection.list[lastBioPackIndex];
					playerBiosPack.playerBiosCollection.list.Add(playerBio);
				}
			}
			if (isWorldCupFUTCard)
			{
				if (!wcNationsCollection.itemExistsInList(nation))
				{
					nationExists = false;
					if (wcCollectionsVersions.list[0] != -1)
					{
						wcNationsCollection.version++;
						wcCollectionsVersions.list[0] = -1;
					}
					wcNationsCollection.list.Add(nation);
				}
				if (!wcClubsCollection.itemExistsInList(club))
				{
					clubExists = false;
					if (wcCollectionsVersions.list[1] != -1)
					{
						wcClubsCollection.version++;
						wcCollectionsVersions.list[1] = -1;
					}
					wcClubsCollection.list.Add(club);
				}
				if (!wcLeaguesCollection.itemExistsInList(league))
				{
					leagueExists = false;
					if (wcCollectionsVersions.list[2] != -1)
					{
						wcLeaguesCollection.version++;
						wcCollectionsVersions.list[2] = -1;
					}
					wcLeaguesCollection.list.Add(league);
				}
			}
			else
			{
				// New base nations, clubs and leagues need no version mark; each missing one
				// clears its exists flag so that its image is fetched.
				if (!nationsCollection.itemExistsInList(nation))
				{
					nationExists = false;
					nationsCollection.list.Capacity++;
					nationsCollection.list.Add(nation);
				}
				if (!clubsCollection.itemExistsInList(club))
				{
					clubExists = false;
					clubsCollection.list.Capacity++;
					clubsCollection.list.Add(club);
				}
				if (!leaguesCollection.itemExistsInList(league))
				{
					leagueExists = false;
					leaguesCollection.list.Capacity++;
					leaguesCollection.list.Add(league);
				}
			}
			// Outside a ratings refresh, a card already in the base collection with equal
			// parameters is replaced in place there. Any other card, including a changed base
			// card, goes to the packs: it replaces a differing copy in the pack that holds its id,
			// or it joins the last pack. The base copy of a changed card is left as it was.
			FUTCard existentFutCard = futCardsCollection.getItemById(futCard.id);
			if (existentFutCard != null && existentFutCard.equalParameters(futCard) && !isRatingsRefresh)
			{
				// existsPlayerImage looks for any stored card with the same image id; if there is
				// none, or if refreshPlayerImage is set, the image is downloaded.
				if(refreshPlayerImage || !existsPlayerImage(futCard))
				{
					playerImageExists = false;
				}
				futCardsCollection.list[futCardsCollection.list.FindIndex(fc => fc.id == futCard.id)] = futCard;
			}
			else
			{
				int fcpIndex = -1;
				if (futCardsPacksCollection.list.Exists(e => e.futCardsCollection.itemExistsInList(futCard)))
				{
					fcpIndex = futCardsPacksCollection.list.FindIndex(e => e.futCardsCollection.itemExistsInList(futCard));
				}
				FUTCardsPacksCollector.FUTCardsPack fcp = null;
				if (fcpIndex != -1)
				{
					fcp = futCardsPacksCollection.list[fcpIndex];
				}
				if (fcp != null)
				{
					if (refreshPlayerImage || !existsPlayerImage(futCard))
					{
						playerImageExists = false;
					}
					int packCardIndex = fcp.futCardsCollection.list.FindIndex(fc => fc.id == futCard.id);
					FUTCard packedFUTCard = fcp.futCardsCollection.list[packCardIndex];
					if (!packedFUTCard.equalParameters(futCard))
					{
						if (futCardsPacksCollection.versionsCollection.list[fcpIndex] != -1)
						{
							fcp.version = futCardsPacksCollection.versionsCollection.list[fcpIndex] + 1;
							

							futCardsPacksCollection.versionsCollection.list[fcpIndex] = -1;
						}
						fcp.futCardsCollection.list[packCardIndex] = futCard;
					}
					// Each pack keeps, for each player bio, the ids of that player's cards; adding
					// a new id marks the pack as changed, just as a card change does.
					if (fcp.playerBioIdVersionsCollectionsList == null)
					{
						fcp.playerBioIdVersionsCollectionsList = new List<FUTCardsPacksCollector.FUTCardsPack.PlayerBioIdVersionsCollector>();
					}
					if (!fcp.playerBioIdVersionsCollectionsList.Exists(pbivc => pbivc.playerBioId == futCard.playerBioId))
					{
						fcp.playerBioIdVersionsCollectionsList.Add(new FUTCardsPacksCollector.FUTCardsPack.PlayerBioIdVersionsCollector(futCard.playerBioId));
					}
					FUTCardsPacksCollector.FUTCardsPack.PlayerBioIdVersionsCollector playerBioIdVc = fcp.playerBioIdVersionsCollectionsList.Find(pbivc => pbivc.playerBioId == futCard.playerBioId);
					if (!playerBioIdVc.versionIds.Exists(v => v == futCard.id))
					{
						if (futCardsPacksCollection.versionsCollection.list[fcpIndex] != -1)
						{
							fcp.version = futCardsPacksCollection.versionsCollection.list[fcpIndex] + 1;

							futCardsPacksCollection.versionsCollection.list[fcpIndex] = -1;
						}
						playerBioIdVc.versionIds.Add(futCard.id);
					}
				}
				else
				{
					// A pack made here is marked -1 at once, so the check below leaves its version
					// as the constructor set it.
					if (!hasNewFUTCardsPackBeenCreated)
					{
						futCardsPacksCollection.versionsCollection.list.Add(-1);


						futCardsPacksCollection.list.Add(new FUTCardsPacksCollector.FUTCardsPack(new FUTCardsCollector()));
						hasNewFUTCardsPackBeenCreated = true;
					}
					int lastFCPIndex = futCardsPacksCollection.list.Count - 1;
					if (futCardsPacksCollection.versionsCollection.list[lastFCPIndex] != -1)
					{
						futCardsPacksCollection.list[lastFCPIndex].version = futCardsPacksCollection.versionsCollection.list[lastFCPIndex] + 1;
						futCardsPacksCollection.versionsCollection.list[lastFCPIndex] = -1;
					}
					if (refreshPlayerImage || !existsPlayerImage(futCard))
					{
						playerImageExists = false;
					}
					FUTCardsPacksCollector.FUTCardsPack lastFCP = futCardsPacksCollection.list[lastFCPIndex];
					lastFCP.futCardsCollection.list.Add(futCard);

					if (futCardsPacksCollection.list[lastFCPIndex].playerBioIdVersionsCollectionsList == null)
					{
						futCardsPacksCollection.list[lastFCPIndex].playerBioIdVersionsCollectionsList = new List<FUTCardsPacksCollector.FUTCardsPack.PlayerBioIdVersionsCollector>();
					}
					if (!futCardsPacksCollection.list[lastFCPIndex].playerBioIdVersionsCollectionsList.Exists(pbivc => pbivc.playerBioId == futCard.playerBioId))
					{
						futCardsPacksCollection.list[lastFCPIndex].playerBioIdVersionsCollectionsList.Add(new FUTCardsPacksCollector.FUTCardsPack.PlayerBioIdVersionsCollector(futCard.playerBioId));
					}
					FUTCardsPacksCollector.FUTCardsPack.PlayerBioIdVersionsCollector playerBioIdVc2 = futCardsPacksCollection.list[lastFCPIndex].playerBioIdVersionsCollectionsList.Find(pbivc => pbivc.playerBioId == futCard.playerBioId);
					if (!playerBioIdVc2.versionIds.Exists(v => v == futCard.id))
					{
						playerBioIdVc2.versionIds.Add(futCard.id);
					}
				}
			}
			// Updater card types, and cards in four fixed id ranges, may raise a dynamic card of
			// the same player. For an updater card that is any type 13 or 30 card of the player,
			// otherwise only a type 30 card, and the first match in dynamicCards is used.
			bool isUpdaterCard = new List<int>() { 10, 11, 12, 15, 17, 18, 31, 32, 33 }.Exists(i => i == futCard.Card.Id);
			FUTCard dynamicCard = dynamicCards.Find(fc => fc.playerBioId == futCard.playerBioId && (isUpdaterCard || (fc.Card.Id == 30)));
			if (isUpdaterCard || (futCard.Id >= 60050 && futCard.Id <= 60067 || futCard.Id >= 60096 && futCard.Id <= 60113 || futCard.Id >= 60134 && futCard.Id <= 60152 || futCard.Id >= 60508 && futCard.Id <= 60532))
			{
				if (dynamicCard != null)
				{
					bool dynamicCardChanged = false;
					// Only a card of the same club with a higher overall is copied: its stats,
					// attributes, overall and image id move over, and any difference marks the
					// dynamic card's pack. For example, a dynamic card at 84 and a new card at 86
					// for the same club leaves the dynamic card at 86 with the new stats.
					if (futCard.clubId == dynamicCard.clubId && futCard.overall > dynamicCard.overall)
					{
						for (int i = 0; i < dynamicCard.stats.Length; i++)
						{
							if (dynamicCard.stats[i] != futCard.stats[i])
							{
								dynamicCardChanged = true;
								dynamicCard.stats[i] = futCard.stats[i];
							}
						}
						for (int i = 0; i < dynamicCard.attributes.Length; i++)
						{
							if (dynamicCard.attributes[i] != futCard.attributes[i])
							{
								dynamicCardChanged = true;
								dynamicCard.attributes[i] = futCard.attributes[i];
							}
						}
						if (dynamicCard.overall != futCard.overall)
						{
							dynamicCardChanged = true;
							dynamicCard.overall = futCard.overall;
						}
						if (dynamicCard.imageId != futCard.imageId)
						{
							dynamicCardChanged = true;
							dynamicCard.imageId = futCard.imageId;
						}
					}
					if (dynamicCardChanged)
					{
						// The pack is found by reference, which works because dynamicCards holds
						// the packs' own card objects.
						FUTCardsPacksCollector.FUTCardsPack dynamicCardPack = futCardsPacksCollection.list.Find(fcp => fcp.futCardsCollection.list.Exists(fc => fc == dynamicCard));
						if (dynamicCardPack != null)
						{
							int version = futCardsPacksCollection.versionsCollection.list[futCardsPacksCollection.list.IndexOf(dynamicCardPack)];
							if (version != -1)
							{
								dynamicCardPack.version++;
								futCardsPacksCollection.versionsCollection.list[futCardsPacksCollection.list.IndexOf(dynamicCardPack)] = -1;
							}
						}
					}
				}
			}
			
			// Check mode moves indexer on. A ratings refresh first builds the list of the player's
			// other cards of type above 5 from the base collection and every pack, then walks it
			// with indexer, and moves counter on only when the list is empty or used up. Otherwise
			// counter moves on.
			if (checkOldCards)
			{
				indexer++;
			}
			else
			{
				if(isRatingsRefresh)
				{
					if(ratingsRefreshCards == null)
					{
						ratingsRefreshCards = new List<FUTCard>();
						ratingsRefreshCards.AddRange(futCardsCollection.list.FindAll(fc => fc.playerBioId == futCard.playerBioId && fc.id != futCard.id && fc.Card.Id > 5));
						foreach (FUTCardsPacksCollector.FUTCardsPack fcp in futCardsPacksCollection.list)
						{
							ratingsRefreshCards.AddRange(fcp.futCardsCollection.list.FindAll(fc => fc.playerBioId == futCard.playerBioId && fc.id != futCard.id && fc.Card.Id > 5));
						}
						if(ratingsRefreshCards.Count == 0)
						{
							ratingsRefreshCards = null;
							indexer = 0;
							counter++;
						}
					}
					else
					{
						indexer++;
						if(indexer >= ratingsRefreshCards.Count)
						{
							ratingsRefreshCards = null;
							indexer = 0;
							counter++;
						}
					}
				}
				else
				{
					counter++;
				}
			}
			// canGo is set back only here and on the skipped-page path, so an exception anywhere
			// above leaves it false for Update to see.
			canGo = true;
			yield return null;
			// Images are requested one frame after the data is filed.
			downloadImages(futCard, playerBio, playerImageExists, clubExists, nationExists, leagueExists, isWorldCupFUTCard);
		}
		else
		{
			if (checkOldCards)
			{
				indexer++;
			}
			else
			{
				counter++;
			}
			canGo = true;
			yield return null;
		}
	}

	/// <summary>
	/// Starts one coroutine for each missing image, so the downloads run side by side. Player
	/// images with ids below 1000000 come from the players folder and others from players_alt with
	/// a "p" before the id: 123456 gives players/123456.png.
	/// </summary>
	protected void downloadImages(FUTCard futCard, PlayerBio playerBio, bool playerImageExists, bool clubExists, bool nationExists, bool leagueExists, bool isWorldCupFUTCard)
	{
		if (!playerImageExists)
		{
			if (futCard.ImageId < 1000000)
			{
				StartCoroutine(downloadImage(0, imagesHost + "static/img/18/players/" + futCard.ImageId + ".png", futCard.ImageId, isWorldCupFUTCard));
			}
			else
			{
				StartCoroutine(downloadImage(0, imagesHost + "static/img/18/players_alt/p" + futCard.ImageId + ".png", futCard.ImageId, isWorldCupFUTCard));
			}
		}
		if (!clubExists)
		{
			StartCoroutine(downloadImage(1, imagesHost + "static/img/18/clubs/" + futCard.clubId + ".png", futCard.clubId, isWorldCupFUTCard));
		}
		int nationId = playerBio.nationId;
		if (isWorldCupFUTCard)
		{
			nationId += 1000000;
		}
		if (!nationExists)
		{
			// The address uses the page nation id, while the file is named by the stored bio
			// nation id.
			StartCoroutine(downloadImage(2, imagesHost + "static/img/18/nations/" + nationId + ".png", playerBio.nationId, isWorldCupFUTCard));
		}
		if (!leagueExists)
		{
			StartCoroutine(downloadImage(3, imagesHost + "static/img/18/leagues/" + futCard.leagueId + ".png", futCard.leagueId, isWorldCupFUTCard));
		}
	}

	/// <summary>
	/// imageIndex picks the folder: 0 for players, 1 for clubs, 2 for nations and 3 for leagues,
	/// each placed under WorldCup/ for wc cards. value names the file, and any other index writes
	/// into path itself or into WorldCup/.
	/// </summary>
	protected IEnumerator downloadImage(int imageIndex, string url, int value, bool isWorldCupFUTCard)
	{
		string folder = string.Empty;
		if (isWorldCupFUTCard)
		{
			folder += "WorldCup/";
		}
		switch (imageIndex)
		{
			case 0: folder += "Players/"; break;
			case 1: folder += "Clubs/"; break;
			case 2: folder += "Nations/"; break;
			case 3: folder += "Leagues/"; break;
		}
#pragma warning disable 618
		using WWW www = new WWW(url);
#pragma warning restore 618
		yield return www;
		// The image is decoded into a texture and encoded again as PNG before it is written; a
		// failed request writes nothing.
		if (www.error == null)
		{
			File.WriteAllBytes(path + folder + value + ".png", www.texture.EncodeToPNG());
		}
	}

	/// <summary>
	/// Forces one card, looked up by id 58935 in the packs, into league and club 1000001. The card
	/// must exist in some pack: Find returns null otherwise, and reading its collection throws.
	/// When the card changes, a pack not marked with -1 gets both its version and its stored
	/// version raised by one; a marked pack already has its new version.
	/// </summary>
	private static void correctValues()
	{
		FUTCard jemerson = futCardsPacksCollection.list.Find(fcp => fcp.futCardsCollection.getItemById(58935) != null).futCardsCollection.getItemById(58935);
		if(jemerson.leagueId != 1000001)
		{
			jemerson.leagueId = 1000001;
			jemerson.clubId = 1000001;
			int index = futCardsPacksCollection.list.FindIndex(fcp => fcp.futCardsCollection.itemExistsInList(jemerson));
			if (futCardsPacksCollection.versionsCollection.list[index] != -1)
			{
				futCardsPacksCollection.list[index].version++;
				futCardsPacksCollection.versionsCollection.list[index]++;
			}
		}
	}

	/// <summary>
	/// True when any card in the base collection or in any pack already has this image id.
	/// </summary>
	private bool existsPlayerImage(FUTCard futCard)
	{
		if (futCardsCollection.list.Exists(fc => fc.imageId == futCard.imageId) || futCardsPacksCollection.list.Exists(e => e.futCardsCollection.list.Exists(fc => fc.imageId == futCard.imageId)))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// DownloadString blocks until the whole page has arrived, so the frame that calls it waits; a
	/// failed request throws WebException, which Update catches for its test fetch.
	/// </summary>
	public string webClientString(string url)
	{
		return new MyWebClient().DownloadString(url);
	}

	private void fixPlayerBioNames(PlayerBio playerBio)
	{
		// Trims cardName to the run from its first to its last character that is a letter, a '/'
		// or a code point from U+0100 to U+017F, keeping anything in between. "\n  Silva Jr. "
		// becomes "Silva Jr", and a name with no such character becomes empty.
		char[] charList = playerBio.cardName.ToCharArray();
		int nameStart = 0;
		int nameLength = 0;
		for (int i = 0; i < charList.Length; i++)
		{
			int code = charList[i];
			if (nameLength == 0)
			{
				if (System.Text.RegularExpressions.Regex.IsMatch(charList[i].ToString(), @"^[\p{L}]+$") || charList[i] == '/' || code >= 0x0100 && code < 0x0180)
				{
					nameStart = i;
					nameLength = 1;
				}
			}
			else if (System.Text.RegularExpressions.Regex.IsMatch(charList[i].ToString(), @"^[\p{L}]+$") || charList[i] == '/' || code >= 0x0100 && code < 0x0180)
			{
				nameLength = (i - nameStart + 1);
			}
		}
		playerBio.cardName = playerBio.cardName.Substring(nameStart, nameLength);
		playerBio.fullName = playerBio.fullName.Replace("&#39;", "'");
		playerBio.cardName = playerBio.cardName.Replace("&#39;", "'");
		// fullFixedNameToUpper gets the full name in capitals, with accented capitals folded to
		// plain letters and Æ, Œ and Ĳ split into two letters, so "Çağ" gives "CAG".
		string str = playerBio.fullName.ToUpper();
		str = System.Text.RegularExpressions.Regex.Replace(str, "[ÀÁÂÃÄÅĀĂĄ]", "A");
		str = System.Text.RegularExpressions.Regex.Replace(str, "[Æ]", "AE");
		str = System.Text.RegularExpressions.Regex.Replace(str, "[ÇĆĈĊČ]", "C");
		str = System.Text.RegularExpressions.Regex.Replace(str, "[ĎĐ]", "D");
		str = System.Text.RegularExpressions.Regex.Replace(str, "[ÉÈËÊĒĔĖĘĚ]", "E");
		str = System.Text.RegularExpressions.Regex.Replace(str, "[ĜĞĠĢ]", "G");
		str = System.Text.RegularExpressions.Regex.Replace(str, "[ĤĦ]", "H");
		str = System.Text.RegularExpressions.Regex.Replace(str, "[ÌÍÎÏĨĪĬĮİ]", "I");
		str = System.Text.RegularExpressions.Regex.Replace(str, "[Ĳ]", "IJ");
		str = System.Text.RegularExpressions.Regex.Replace(str, "[Ĵ]", "J");
		str = System.Text.RegularExpressions.Regex.Replace(str, "[Ķ]", "K");
		str = System.Text.RegularExpressions.Regex.Replace(str, "[ĹĻĽĿŁ]", "L");
		str = System.Text.RegularExpressions.Regex.Replace(str, "[ÑŃŅŇŊ]", "N");
		str = System.Text.RegularExpressions.Regex.Replace(str, "[ÒÓÔÕÖØŌŎŐ]", "O");
		str = System.Text.RegularExpressions.Regex.Replace(str, "[Œ]", "OE");
		str = System.Text.RegularExpressions.Regex.Replace(str, "[ŔŖŘ]", "R");
		str = System.Text.RegularExpressions.Regex.Replace(str, "[ŠŚŜŞ]", "S");
		str = System.Text.RegularExpressions.Regex.Replace(str, "[ŢŤŦ]", "T");
		str = System.Text.RegularExpressions.Regex.Replace(str, "[ÙÚÛÜŨŪŬŮŰŲ]", "U");
		str = System.Text.RegularExpressions.Regex.Replace(str, "[Ŵ]", "W");
		str = System.Text.RegularExpressions.Regex.Replace(str, "[ŸŶ]", "Y");
		str = System.Text.RegularExpressions.Regex.Replace(str, "[ŽŹŻ]", "Z");
		playerBio.fullFixedNameToUpper = str;
	}

	/// <summary>
	/// WebClient whose HTTP requests accept gzip and deflate bodies and unpack them automatically
	/// before DownloadString returns the text.
	/// </summary>
	public class MyWebClient : WebClient
	{
		protected override WebRequest GetWebRequest(System.Uri address)
		{
			HttpWebRequest request = base.GetWebRequest(address) as HttpWebRequest;
			request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
			return request;
		}
	}
}
