/*
 * Holds the player's persistent state as an XML-serializable root named SavedData; the static
 * methods work on the shared Initializer.savedData instance. The coin balance is kept split across
 * two array entries and recombined by the Coins property. addFutCardToClub files a card into the
 * owned list or, if it is already owned, into the duplicate list with a count. The identifier
 * methods set and check a device id, which on iOS is a generated GUID also kept in an encrypted
 * about.txt file. The draft methods set or clear draftSaveId, write the main save, and save or
 * delete the draft files.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

[XmlRoot("SavedData")]
public class SavesData 
{
	#region [Fields]

    public int									packIdToOpen;
    public int									lastVersion;
    /// <summary>
    /// Serialized as a MyPackIds element with one MyPackId child per id.
    /// </summary>
    [XmlArray("MyPackIds")]
	[XmlArrayItem("MyPackId")]
    public List<int>							myPackIds;
    [XmlArray("PackOpenedFUTCardIds")]
    [XmlArrayItem("FUTCardId")]
    public List<int>							packOpenedFUTCardIds = new List<int>();
    /// <summary>
    /// Entries 0 and 1 together make the balance; read and write it through Coins.
    /// </summary>
    [XmlArray("CoinsArray")]
    [XmlArrayItem("int")]
    public int[]								coins = new int[2];
    /// <summary>
    /// Empty means no identifier has been set yet, which makes isToSet return true.
    /// </summary>
    public string								deviceId = string.Empty;
    public string								clubName = "My Squad XI";
    public SquadTagsCollector					mySquadTagsCollection = new SquadTagsCollector();
    public SBCTagsCollector						mySbcsCollection = new SBCTagsCollector();
    public SBCGroupTagsCollector				mySbcGroupsCollection = new SBCGroupTagsCollector();
    public IdTagsCollector						myFutCardsIds;
    public IdTagsCollector						duplicateFutCardsIds;
    public int									maxSaveableSquads = 20;
    public ShowcaseTag							showcaseTag = new ShowcaseTag();
    public string								lastVideoToShowTodayRefresh = string.Empty;
    public int									videoToShowToday;
    public FUTCardsPacksCollector				futCardsPacksCollection = new FUTCardsPacksCollector();
    public PackListsCollector					packListsCollection;
    public IdTagsCollector						lightningRoundTags = new IdTagsCollector();
    public int									globalLRPurchasedPackId = -1;
    public SBCGroupPacksCollector				sbcGroupPacksCollection = new SBCGroupPacksCollector();
    public TransferList							transferList = new TransferList(true);
    public TransferTargetsList					transferTargetsList = new TransferTargetsList();
    public PlayerBiosPacksCollector				playerBiosPacksCollection = new PlayerBiosPacksCollector();
    public string								deviceModel = string.Empty;
    public int									standardPackId = -1;
    public bool									isReviewToShow = true;
    public Draft.Tag							draftTag;
    public string								draftSaveId = string.Empty;
    public int									packOpenedId = -1;
    /// <summary>
    /// Built lazily by the Club property; XmlSerializer skips it because it is private.
    /// </summary>
    private Club								club;
    
    #endregion


    #region [Methods]

    public SavesData() { }



    #endregion


    #region [Properties]

    /// <summary>
    /// If 0 it set all the coins available to 0
    /// </summary>
    public int Coins
    {
        get { return coins[0] + coins[1]; }
        set
        {
            // Zero clears both entries.
            if(value == 0)
            {
                coins[0] = 0;
                coins[1] = 0;
            }
            else
            {
                // First slot will be a random int, the other the remained amount.
                coins[0] = UnityEngine.Random.Range(1, value);
                // For a value of 100, coins[0] is between 1 and 99 because Random.Range excludes
                // the int maximum, and coins[1] takes the rest, so the getter returns 100.
                coins[1] = value - coins[0];
            }
        }
    }
    

    public Club Club
    {
        get
        {
            // Created on first access from clubName as it is at that moment; later changes to
            // clubName don't reach an existing Club.
            if(club == null)
                club = new Club(-1, clubName, "MyClub", -1);
            return club;
        }
    }

    /// <summary>
    /// Every save path here sits under the application's persistent data path in 18/Xmls.
    /// </summary>
    public static string DataPath { get { return Path.Combine(UnityEngine.Application.persistentDataPath, "18/Xmls/SavedData.xml"); } }
    public static string EncryptedDataPath { get { return Path.Combine(UnityEngine.Application.persistentDataPath, "18/Xmls/SavedData.dat"); } }
    public static string EncryptedDataBackupPath { get { return Path.Combine(UnityEngine.Application.persistentDataPath, "18/Xmls/SavedDataBackup.dat"); } }

    #endregion



    #region [VoidMethods]

    /// <summary>
    /// Get a list of FUTCardInteractable from all the FUTCardsIds per PackOpened, faster than listing all the fut cards in the app.
    /// </summary>
    /// <returns></returns>
    public List<FUTCardInteractable> getFCIListFromPOFCIds()
    {
        List<FUTCardInteractable> fciList = new List<FUTCardInteractable>();

        // Entries follow packOpenedFUTCardIds order, and a repeated id yields a separate wrapper
        // each time.
        foreach (int id in packOpenedFUTCardIds)
            fciList.Add(new FUTCardInteractable(null, Initializer.futCardsCollection.getItemById(id)));

        return fciList;
    }

    public void addFutCardToClub(FUTCard futcard)
    {
        if (!myFutCardsIds.itemExistsInList(futcard.Id))
        {
            // Inserts after the last tag whose type exceeds the card's Overall, keeping descending
            // type order with the new card ahead of equal ones. For types 90, 85, 80 and Overall
            // 85 the last greater is index 0, so the tag goes in at 1. With no greater tag
            // FindLastIndex gives -1 and the tag goes first.
            myFutCardsIds.list.Insert(
                myFutCardsIds.list.FindLastIndex(i => i.type > futcard.Overall) + 1,
                new IdTagsCollector.IdTag(futcard.Id, 1, futcard.Overall));
        }
        else
        {
            // The second copy of a card creates a duplicate tag with 1; each later copy increments
            // that tag's value.
            if (!duplicateFutCardsIds.itemExistsInList(futcard.Id))
            {
                duplicateFutCardsIds.list.Insert(
                    duplicateFutCardsIds.list.FindLastIndex(i => i.type > futcard.Overall) + 1,
                    new IdTagsCollector.IdTag(futcard.Id, 1, futcard.Overall));
            }
            else
                duplicateFutCardsIds.getItemById(futcard.Id).value++;
        }
    }

    /// <summary>
    /// True when the identifier must be set: no device id, or on iOS a missing model or an
    /// about.txt GUID that differs from deviceId; elsewhere a non-empty id is enough.
    /// </summary>
    public bool isToSet()
    {
        if (string.IsNullOrEmpty(deviceId))
            return true;

        if (Initializer.isIOS())
        {
            if (string.IsNullOrEmpty(deviceModel))
                return true;

            string fileGuid = string.Empty;
            SaveManager.EncryptedLoad(ref fileGuid, Path.Combine(UnityEngine.Application.persistentDataPath, "18/about.txt"));
            if (deviceId == fileGuid)
                return false;
            else
                return true;
        }
        else
            return false;
    }

    public void setIdentifier()
    {
        if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
            deviceId = UnityEngine.SystemInfo.deviceUniqueIdentifier;
        else
        {
            if (Initializer.isIOS())
            {
                // On iOS a fresh GUID is used and written encrypted to about.txt, where isToSet
                // and identifierIsChecked read it back.
                deviceId = System.Guid.NewGuid().ToString();
                deviceModel = UnityEngine.SystemInfo.deviceModel;
                SaveManager.EncryptedSave(deviceId, Path.Combine(UnityEngine.Application.persistentDataPath, "18/about.txt"));
            }
            else
                deviceId = UnityEngine.SystemInfo.deviceUniqueIdentifier;
        }
    }
    
    public bool identifierIsChecked()
    {
        if (Initializer.isIOS())
        {
            string fileGuid = string.Empty;
            SaveManager.EncryptedLoad(ref fileGuid, Path.Combine(UnityEngine.Application.persistentDataPath, "18/about.txt"));

            // Both the stored GUID and the current device model must match.
            return deviceId == fileGuid && deviceModel == UnityEngine.SystemInfo.deviceModel;
        }
        else
            return deviceId == UnityEngine.SystemInfo.deviceUniqueIdentifier;
    }

    public bool existsSavedDraft()
    {
        return !string.IsNullOrEmpty(draftSaveId);
    }

    public static void createDraftSavedData()
    {
        // Sets the id and saves the main data before DraftSavesData.save writes the draft itself.
        Initializer.savedData.draftSaveId = System.Guid.NewGuid().ToString();
        SaveManager.EncryptedSave(Initializer.savedData, EncryptedDataPath);
        DraftSavesData.save();
    }

    public static void deleteDraftSavedData()
    {
        // Clears the id and saves before deleting the draft file and its backup, so
        // existsSavedDraft reports false even if a delete throws.
        Initializer.savedData.draftSaveId = string.Empty;
        SaveManager.EncryptedSave(Initializer.savedData, EncryptedDataPath);

        if (File.Exists(DraftSavesData.EncryptedDataPath))
            File.Delete(DraftSavesData.EncryptedDataPath);

        if (File.Exists(DraftSavesData.EncryptedDataBackupPath))
            File.Delete(DraftSavesData.EncryptedDataBackupPath);
    }

    #endregion
}
