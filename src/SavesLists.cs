/*
 * Holds the shared card, pack, bio, nation, club and league lists and stores them with a binary
 * formatter in SavedListsNew.dat. Load moves older encrypted SavedLists files to that format: it
 * reads the old file, or its backup when that read throws, writes the result as the new file and
 * deletes the old ones, so later calls read the new file directly.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("SavedLists")]
[Serializable]
public class SavesLists
{
    #region [Fields]

    public FUTCardsPacksCollector   futCardsPacksCollection = new FUTCardsPacksCollector();
    public PackListsCollector       packListsCollection;
    public SBCGroupPacksCollector   sbcGroupPacksCollection = new SBCGroupPacksCollector();
    public PlayerBiosPacksCollector playerBiosPacksCollection = new PlayerBiosPacksCollector();
    public NationsCollector         wcNationsCollection = new NationsCollector();
    public ClubsCollector           wcClubsCollection = new ClubsCollector();
    public LeaguesCollector         wcLeaguesCollection = new LeaguesCollector();
    public PlayerBiosCollector      wcPlayerBiosCollection = new PlayerBiosCollector();

    #endregion


    #region [Methods]

    public SavesLists() {}

    #endregion


    #region [Properties]

    public static string EncryptedDataPath { get { return Path.Combine(Application.persistentDataPath, "18/Xmls/SavedLists.dat"); } }
    public static string EncryptedDataBackupPath { get { return Path.Combine(Application.persistentDataPath, "18/Xmls/SavedListsBackup.dat"); } }
    public static string NewDataPath { get { return Path.Combine(Application.persistentDataPath, "18/Xmls/SavedListsNew.dat"); } }

    #endregion


    #region [VoidMethods]

    public void Save()
    {
        SaveManager.SaveWithBinaryFormatter(this, NewDataPath);
    }

    public static bool Load(ref SavesLists savedLists)
    {
        // Old files take priority; this branch deletes them, so the next call takes the else
        // branch.
        if(oldFilesExists())
        {
            bool isCorrupted = false;
            try { SaveManager.EncryptedLoad(ref savedLists, EncryptedDataPath); }
            catch(Exception ex) { if (ex != null) isCorrupted = true; }

            // The backup read is outside the try, so a failure there reaches the caller; with no
            // backup a fresh empty instance is used and nothing is written.
            if (isCorrupted)
            {
                if (File.Exists(EncryptedDataBackupPath))
                {
                    SaveManager.EncryptedLoad(ref savedLists, EncryptedDataBackupPath);
                    savedLists.Save();
                }
                else
                   savedLists = new SavesLists();
            }
            else
                savedLists.Save();

            if (File.Exists(EncryptedDataPath))
                File.Delete(EncryptedDataPath);
            if (File.Exists(EncryptedDataBackupPath))
                File.Delete(EncryptedDataBackupPath);
            // Returns false whenever the main old file failed to load, even if the backup
            // recovered the data.
            return !isCorrupted;
        }
        else
        {
            bool isCorrupted = false;
            try { SaveManager.LoadWithBinaryFormatter(ref savedLists, NewDataPath); }
            catch (Exception ex) { if (ex != null) isCorrupted = true; }

            // A failed read replaces the lists with defaults and returns false, leaving the file
            // on disk unchanged.
            if (isCorrupted)
                savedLists = new SavesLists();
            return !isCorrupted;
        }
    }

    public static bool oldFilesExists()
    {
        return File.Exists(EncryptedDataPath) || File.Exists(EncryptedDataBackupPath);
    }

    public static bool newFilesExists()
    {
        return File.Exists(NewDataPath);
    }

    /// <summary>
    /// True if either the old or the new format is present.
    /// </summary>
    public static bool filesExists()
    {
        return oldFilesExists() || newFilesExists();
    }

    #endregion
}
