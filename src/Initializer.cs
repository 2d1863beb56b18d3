using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The first scene's object. It loads the base collections and the save, binds the save to the
/// device, takes the server's checkers and the update files, builds the lists the screens read
/// and opens the first screen. A failed server call sets connectionError and the start goes on.
/// </summary>
public class Initializer : MonoBehaviour
{
    public static PlayerBiosCollector playerBiosCollection;
    public static NationsCollector nationsCollection;
    public static ClubsCollector clubsCollection;
    public static LeaguesCollector leaguesCollection;
    public static FUTCardsCollector futCardsCollection;
    public static IdTagsCollector playerBiosIdTagsCollection;
    public static SavesData savedData;
    public static SavesLists savedLists;
    public static PackListsCollector packListsCollection;
    public static DraftListsCollector draftListsCollection;
    public static bool connectionError;
    public static bool iAmACheater;
    public static bool hasNewSBCGsBeenAdded;
    public static bool isReviewToShow;
    public static Vector2 canvasSize;
    public static CultureInfo currentCultureInfo = new CultureInfo("it-IT");
    public static Font dusha, dinProCondMed, dinProCondMedIta;
    public static Sprite wcBackground, wcCampoFormazione;

    public static string storeLink { get { return isIOS() ? "https://itunes.apple.com/us/app/example-squad-app/id0000000000" : "https://play.google.com/store/apps/details?id=com.example.squadapp"; } }

    public static bool isIOS()
    {
        return Application.platform == RuntimePlatform.IPhonePlayer;
    }

    IEnumerator Start()
    {
        dusha = Resources.Load<Font>("Fonts/Dusha");
        dinProCondMed = Resources.Load<Font>("Fonts/DINPro-CondMedium");
        dinProCondMedIta = Resources.Load<Font>("Fonts/DINPro-CondMediumIta");
        wcBackground = Resources.Load<Sprite>("Sprites/WorldCup/Background");
        wcCampoFormazione = Resources.Load<Sprite>("Sprites/WorldCup/CampoFormazione");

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

        // A missing or unreadable save starts a new one.
        Directory.CreateDirectory(Path.GetDirectoryName(SavesData.EncryptedDataPath));
        savedData = new SavesData();
        try { SaveManager.EncryptedLoad(ref savedData, SavesData.EncryptedDataPath); }
        catch (Exception)
        {
            savedData = new SavesData();
            savedData.myFutCardsIds = new IdTagsCollector();
            savedData.duplicateFutCardsIds = new IdTagsCollector();
            savedData.myPackIds = new List<int>();
            savedData.draftTag = new Draft.Tag();
            savedData.standardPackId = Pack.standardPackIds[UnityEngine.Random.Range(0, Pack.standardPackIds.Length)];
        }
        savedLists = new SavesLists();
        SavesLists.Load(ref savedLists);

        if (savedData.isToSet())
            savedData.setIdentifier();
        iAmACheater = !savedData.identifierIsChecked();

        connectionError = false;
        hasNewSBCGsBeenAdded = false;
        TransfersBehaviour.transferMarketAvailability = false;
        SettingsBehaviour.isToCheck = false;
        StayUpdatedBehaviour.isAvailable = false;
        WWWForm form = new WWWForm();
        WWW www = new WWW(ServerData.mainUrl + "GetCheckers.php", form);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            List<int> checkers = www.text.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(s => Convert.ToInt32(s)).ToList();
            TransfersBehaviour.transferMarketAvailability = checkers[0] == 1;
            SettingsBehaviour.isToCheck = checkers[1] == 1;
            StayUpdatedBehaviour.isAvailable = checkers[2] != -1;
            if (checkers[3] != savedData.lastVersion || savedLists.packListsCollection == null)
            {
                yield return loadPacks("FUTCardsPack", savedLists.futCardsPacksCollection.list, savedLists.futCardsPacksCollection.versionsCollection);
                yield return loadPacks("PlayerBiosPack", savedLists.playerBiosPacksCollection.list, savedLists.playerBiosPacksCollection.versionsCollection);
                IntegersCollector wcVersions = null;
                yield return load<IntegersCollector>("WorldCup/WCCollectionsVersions.txt", v => wcVersions = v);
                if (wcVersions != null && wcVersions.list[0] != savedLists.wcNationsCollection.version)
                    yield return load<NationsCollector>("WorldCup/WCNationsCollection.txt", c => savedLists.wcNationsCollection = c);
                if (wcVersions != null && wcVersions.list[1] != savedLists.wcClubsCollection.version)
                    yield return load<ClubsCollector>("WorldCup/WCClubsCollection.txt", c => savedLists.wcClubsCollection = c);
                if (wcVersions != null && wcVersions.list[2] != savedLists.wcLeaguesCollection.version)
                    yield return load<LeaguesCollector>("WorldCup/WCLeaguesCollection.txt", c => savedLists.wcLeaguesCollection = c);
                if (wcVersions != null && wcVersions.list[3] != savedLists.wcPlayerBiosCollection.version)
                    yield return load<PlayerBiosCollector>("WorldCup/WCPlayerBiosCollection.txt", c => savedLists.wcPlayerBiosCollection = c);
                yield return load<SBCGroupPacksCollector>("SBCGroupPacksCollection.txt", c => {
                    hasNewSBCGsBeenAdded = c.sbcGroupPacks.Exists(g => !savedLists.sbcGroupPacksCollection.sbcGroupPacks.Exists(o => o.id == g.id));
                    savedLists.sbcGroupPacksCollection = c;
                });
                // The pack lists index the merged cards, so they are taken only with every pack.
                yield return load<PackListsCollector>("PacksListsCollection.txt", c => savedLists.packListsCollection = c);
                if (!connectionError)
                    savedData.lastVersion = checkers[3];
                savedLists.Save();
            }
        }
        else
            connectionError = true;

        futCardsCollection.addFutCardsPacks(savedLists.futCardsPacksCollection);
        playerBiosCollection.addPlayerBiosPacks(savedLists.playerBiosPacksCollection, savedLists.wcPlayerBiosCollection);
        FUTCardsCollector.correctFUTCards = futCardsCollection.list.FindAll(fc => fc.PlayerBio != null);
        FUTCardsCollector.unexistentPlayerBioIds = futCardsCollection.list.FindAll(fc => fc.PlayerBio == null).Select(fc => fc.playerBioId).Distinct().ToList();

        // Without an update the pack lists are built here, as the developer tools build them.
        packListsCollection = savedLists.packListsCollection;
        if (packListsCollection == null)
        {
            Downloader.playerBiosCollection = playerBiosCollection;
            Downloader.nationsCollection = nationsCollection;
            Downloader.clubsCollection = clubsCollection;
            Downloader.wcPlayerBiosCollection = savedLists.wcPlayerBiosCollection;
            packListsCollection = new PackListsCollector();
            packListsCollection.setAll(futCardsCollection, playerBiosIdTagsCollection);
        }
        draftListsCollection = new DraftListsCollector();
        SquadBuildingChallengesGroup.list = savedLists.sbcGroupPacksCollection.sbcGroupPacks.ConvertAll(p => new SquadBuildingChallengesGroup(p));

        DraftSavesData.load();

        Timer timer = new Timer();
        yield return timer.getCurrentTime();
        if (timer.error)
            connectionError = true;
        else if (timer.getTimerString(Timer.Precision.Day) != savedData.lastVideoToShowTodayRefresh)
        {
            savedData.lastVideoToShowTodayRefresh = timer.getTimerString(Timer.Precision.Day);
            savedData.videoToShowToday = 5;
        }
        isReviewToShow = savedData.isReviewToShow;
        SaveManager.EncryptedSave(savedData, SavesData.EncryptedDataPath);

        SceneManager.LoadScene("PlayerSearch");
    }

    /// <summary>
    /// One update file from packsUrl; skipped once a call has failed.
    /// </summary>
    IEnumerator load<T>(string file, Action<T> loaded)
    {
        if (connectionError)
            yield break;
        WWW www = new WWW(ServerData.packsUrl + file);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            connectionError = true;
            yield break;
        }
        T obj = default(T);
        SaveManager.LoadBinFromWWW(ref obj, www);
        loaded(obj);
    }

    /// <summary>
    /// The packs whose version in the server's version list differs from the saved one. Index in
    /// the lists is the pack id.
    /// </summary>
    IEnumerator loadPacks<T>(string name, List<T> list, IntegersCollector versions)
    {
        IntegersCollector newVersions = null;
        yield return load<IntegersCollector>(name + "sVersions.txt", v => newVersions = v);
        for (int i = 0; newVersions != null && i < newVersions.list.Count; i++)
        {
            if (i < versions.list.Count && versions.list[i] == newVersions.list[i])
                continue;
            yield return load<T>(name + i + ".txt", p => {
                if (i < list.Count) { list[i] = p; versions.list[i] = newVersions.list[i]; }
                else { list.Add(p); versions.list.Add(newVersions.list[i]); }
            });
        }
    }
}
