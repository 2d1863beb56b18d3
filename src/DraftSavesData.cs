/*
 * Persists the current draft as a Draft.Tag together with the device and save ids, written through
 * SaveManager to a main file and a backup copy. load restores DraftMenuBehaviour.draft only when
 * the stored ids equal those in Initializer.savedData. It falls back to the backup when reading
 * the main file throws, and otherwise deletes draft data. If the file is missing while saved data
 * still reports a draft, load clears the draft id instead.
 */
using System;
using System.IO;
using UnityEngine;

[System.Xml.Serialization.XmlRootAttribute("DraftSavesData")]
public class DraftSavesData
{
    #region Attributes and Properties
    public static string DataPath { get { return Path.Combine(Application.persistentDataPath, "18/Xmls/DraftSavedData.xml"); } }
    public static string EncryptedDataPath { get { return Path.Combine(Application.persistentDataPath, "18/Xmls/DraftSavedData.dat"); } }
    public static string EncryptedDataBackupPath { get { return Path.Combine(Application.persistentDataPath, "18/Xmls/DraftSavedDataBackup.dat"); } }

    /// <summary>
    /// deviceId and saveId are compared with Initializer.savedData on load to decide whether the
    /// stored draft belongs to the current save.
    /// </summary>
    public string deviceId;
    public string saveId;
    public Draft.Tag draftTag;
    #endregion

    #region Methods
    /// <summary>
    /// XML serialization needs this parameterless constructor, and load uses it for the empty
    /// instance it fills.
    /// </summary>
    public DraftSavesData() { }
    public DraftSavesData(string deviceId, string saveId, Draft.Tag draftTag)
    {
        this.deviceId = deviceId;
        this.saveId = saveId;
        this.draftTag = draftTag;
    }

    //Main methods
    public static bool saveExists()
    {
        return File.Exists(EncryptedDataPath);
    }
    public static void save()
    {
        // Both files receive the same snapshot of the current draft, so either one can be loaded
        // later.
        DraftSavesData draftSavesData = new DraftSavesData(Initializer.savedData.deviceId, Initializer.savedData.draftSaveId, new Draft.Tag(DraftMenuBehaviour.draft));
        SaveManager.EncryptedSave<DraftSavesData>(draftSavesData, EncryptedDataPath);
        SaveManager.EncryptedSave<DraftSavesData>(draftSavesData, EncryptedDataBackupPath);
    }
    public static void load()
    {
        // When saved data reports no draft, a leftover main draft file is deleted and nothing is
        // loaded.
        if (!Initializer.savedData.existsSavedDraft())
        {
            if (saveExists()) File.Delete(EncryptedDataPath);
        }
        else
        {
            if (saveExists())
            {
                DraftSavesData draftSavesData = new DraftSavesData();
                bool corrupted = false;
                // Any exception from reading counts as corruption and switches to the backup file.
                try
                {
                    SaveManager.EncryptedLoad<DraftSavesData>(ref draftSavesData, EncryptedDataPath);
                }
                catch (Exception e)
                {
                    if (e != null) corrupted = true;
                }
                if (corrupted)
                {
                    if (File.Exists(EncryptedDataBackupPath))
                    {
                        corrupted = false;
                        try
                        {
                            SaveManager.EncryptedLoad<DraftSavesData>(ref draftSavesData, EncryptedDataBackupPath);
                        }
                        catch (Exception e)
                        {
                            if (e != null) corrupted = true;
                        }
                        if (corrupted) SavesData.deleteDraftSavedData();
                        else
                        {
                            SaveManager.EncryptedLoad<DraftSavesData>(ref draftSavesData, EncryptedDataBackupPath);
                            // The backup is accepted under the same id check as the main file.
                            if (draftSavesData.saveId == Initializer.savedData.draftSaveId && draftSavesData.deviceId == Initializer.savedData.deviceId)
                            {
                                DraftMenuBehaviour.draft = new Draft(draftSavesData.draftTag);
                            }
                        }
                    }
                    else SavesData.deleteDraftSavedData();
                }
                else
                {
                    if (draftSavesData.saveId == Initializer.savedData.draftSaveId && draftSavesData.deviceId == Initializer.savedData.deviceId)
                    {
                        DraftMenuBehaviour.draft = new Draft(draftSavesData.draftTag);
                    }
                    else SavesData.deleteDraftSavedData();
                }
            }
            else
            {
                // Saved data says a draft exists but its file is gone, so the draft id is emptied
                // and the main saved data rewritten to match.
                Initializer.savedData.draftSaveId = String.Empty;
                SaveManager.EncryptedSave(Initializer.savedData, SavesData.EncryptedDataPath);
            }
        }
    }
    #endregion
}
