/*
 * Models a group of squad building challenges that is built from a
 * SBCGroupPacksCollector.SBCGroupPack and can be written back to that form. The constructor copies
 * the pack's fields and restores the delivered-reward flag from saved data by id. It converts each
 * challenge pack into a SquadBuildingChallenge and resolves the rewards, either as one generated
 * pack holding a single reward card or as packs looked up by id. Groups belong to a category
 * through an index into SquadBuildingChallengesGroupsClass.list. The image coroutine loads the
 * group's sprite from the images server. The static save method rebuilds packs from the static
 * list, compares them with the file already on disk to set versions, and writes a binary and an
 * XML copy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class SquadBuildingChallengesGroup
{
    private static int idCounter = 0;

    /// <summary>
    /// Holds the loaded groups. A category's SBCGroups filters this list, and saveSBCGroupPacks
    /// writes out every entry in list order.
    /// </summary>
    public static List<SquadBuildingChallengesGroup> list = new List<SquadBuildingChallengesGroup>();

    private string name;
    /// <summary>
    /// Position in SquadBuildingChallengesGroupsClass.list. SBCGroupsClass indexes the array
    /// directly, so a value outside its range throws there.
    /// </summary>
    private int sbcGroupsClassIndex;
    private string spriteName;
    /// <summary>
    /// Null until a download succeeds. A failed download leaves it null, so the next call to
    /// setImageToImageComponent tries the server again.
    /// </summary>
    private Sprite sprite;
    private string description;
    private List<SquadBuildingChallenge> squadBuildingChallenges;
    private int creditsReward;
    private FUTCard futCardReward;
    private List<Pack> packsReward;
    /// <summary>
    /// Stays at the default false when saved data has no record for this id.
    /// </summary>
    private bool isRewardDelivered;
    private int id;

    public SquadBuildingChallengesGroup(SBCGroupPacksCollector.SBCGroupPack sbcGroupPack)
    {
        // As for the challenges built from a pack, the id comes from the pack data (saved reward
        // state is keyed by it) and the counter still advances.
        this.id = sbcGroupPack.id;
        this.name = sbcGroupPack.name;
        this.sbcGroupsClassIndex = sbcGroupPack.sbcGroupsClassIndex;
        this.spriteName = sbcGroupPack.spriteName;
        this.description = sbcGroupPack.description;
        // Only a group that already has a saved record takes its flag from there; the lookup and
        // the read both go through the same id.
        if (Initializer.savedData.mySbcGroupsCollection.itemExistsInList(id))
            this.isRewardDelivered = Initializer.savedData.mySbcGroupsCollection.getItemById(id).isRewardDelivered;
        this.squadBuildingChallenges = sbcGroupPack.sbcPacks.ConvertAll(sbcPack => new SquadBuildingChallenge(sbcPack));
        this.creditsReward = sbcGroupPack.creditsReward;
        // A reward card id of -1 means no card. In that case the packs come from packsRewardIds.
        // When a card is given, packsRewardIds is not read at all and the reward is one generated
        // pack.
        if (sbcGroupPack.futCardRewardId != -1)
        {
            this.futCardReward = Initializer.futCardsCollection.getItemById(sbcGroupPack.futCardRewardId);
            // The card's bio name and card name, joined by a space, become the pack name and are
            // also repeated in the pack description.
            string rewardPackName = futCardReward.PlayerBio.CardName + " " + futCardReward.Card.Name;
            this.packsReward = new List<Pack>(new Pack[] { new Pack(rewardPackName, "RewardPack", "This Reward Pack contains " + rewardPackName, new List<FUTCard>(new FUTCard[] { futCardReward })) });
        }
        else
            this.packsReward = sbcGroupPack.packsRewardIds.ConvertAll(packId => Pack.getById(packId));
        idCounter++;
    }

    public string Name { get { return name; } }
    public int SBCGroupsClassIndex { get { return sbcGroupsClassIndex; } }
    /// <summary>
    /// The category is looked up again on every access.
    /// SquadBuildingChallengesGroupsClass.SBCGroups compares this result by reference.
    /// </summary>
    public SquadBuildingChallengesGroupsClass SBCGroupsClass { get { return SquadBuildingChallengesGroupsClass.list[sbcGroupsClassIndex]; } }
    public string SpriteName { get { return spriteName; } }
    public string Description { get { return description; } }
    public List<SquadBuildingChallenge> SquadBuildingChallenges { get { return squadBuildingChallenges; } }
    public int CreditsReward { get { return creditsReward; } }
    public FUTCard FUTCardReward { get { return futCardReward; } }
    public List<Pack> PacksReward { get { return packsReward; } }
    public bool IsRewardDelivered { get { return isRewardDelivered; } set { isRewardDelivered = value; } }
    public int Id { get { return id; } }

    /// <summary>
    /// Same loading as a challenge's image: cached after the first download, the local fallback on
    /// an error.
    /// </summary>
    public IEnumerator setImageToImageComponent(Image imageComponent)
    {
        // With a cached sprite the image stays enabled and no request is made.
        if (sprite != null)
            imageComponent.sprite = sprite;
        else
        {
            // The image is hidden for the length of the request and enabled again below, whether
            // the download succeeded or failed.
            imageComponent.enabled = false;
            yield return null;
            // The request URL is the server's image root, then "SBCs/", then spriteName with
            // ".png" appended.
            WWW www = new WWW(ServerData.imagesUrl + "SBCs/" + spriteName + ".png");
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                Texture2D sbcGroupTexture = www.texture;
                // The sprite covers the whole texture and its pivot is at the centre.
                sprite = UnityEngine.Sprite.Create(sbcGroupTexture, new Rect(0, 0, sbcGroupTexture.width, sbcGroupTexture.height), new Vector2(0.5f, 0.5f));
                imageComponent.sprite = sprite;
            }
            else
            {
                // On an error the placeholder sprite from Resources is used, tinted grey.
                imageComponent.sprite = Resources.Load<Sprite>("Sprites/SBCEmpty");
                imageComponent.color = new Color(0.75f, 0.75f, 0.75f);
            }
            imageComponent.enabled = true;
        }
        yield return null;
    }

    /// <summary>
    /// Developer tool: writes the current groups as the update file (.txt binary, .xml). A group
    /// that differs from its record in the previous file gets that record's version + 1.
    /// </summary>
    public static void saveSBCGroupPacks()
    {
        // The same path is read first and then overwritten, so the previous versions must be
        // loaded before the save.
        string path = Path.Combine(Downloader.path, "SBCGroupPacksCollection.txt");
        SBCGroupPacksCollector savedCollection = new SBCGroupPacksCollector();
        // savedCollection starts empty and is filled from the previous file. A group finds its
        // earlier record here by id.
        SaveManager.LoadWithBinaryFormatter(ref savedCollection, path);
        SBCGroupPacksCollector sbcGroupPacksCollection = new SBCGroupPacksCollector();
        foreach (SquadBuildingChallengesGroup sbcGroup in list)
        {
            SBCGroupPacksCollector.SBCGroupPack sbcGroupPack = new SBCGroupPacksCollector.SBCGroupPack(sbcGroup);
            // Matches on id and takes the first record found.
            SBCGroupPacksCollector.SBCGroupPack savedPack = savedCollection.sbcGroupPacks.Find(p => p.id == sbcGroupPack.id);
            if (savedPack != null)
                sbcGroupPack.version = savedPack.isEqualTo(sbcGroupPack) ? savedPack.version : savedPack.version + 1;
            sbcGroupPacksCollection.sbcGroupPacks.Add(sbcGroupPack);
            // versions.list is filled alongside sbcGroupPacks, in the same order, one entry per
            // group.
            sbcGroupPacksCollection.versions.list.Add(sbcGroupPack.version);
        }
        SaveManager.SaveWithBinaryFormatter(sbcGroupPacksCollection, path);
        // The XML copy is written next to the binary file, under the same name with the .xml
        // extension.
        SaveManager.Save(sbcGroupPacksCollection, Path.ChangeExtension(path, ".xml"));
    }
}
