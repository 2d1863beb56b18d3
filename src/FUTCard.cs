/*
 * Holds one player card's saved data and derives values from it: a cached bio and role, a
 * pack-opening tier, a discard price, and a coroutine that loads the player picture into a UI
 * Image. Bio, club and card type are stored as ids or strings. The bio and role references are
 * marked NonSerialized and are filled on first access from static collections.
 * setImageToImageComponent uses FUTCardsCollector.playerImages as a texture cache keyed by texture
 * name. The static faceVisualization flag picks the image folder and whether on-card images get a
 * tint.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;
using UnityEngine.UI;

[System.Serializable]
public class FUTCard 
{
    [XmlAttribute("Id")]
    public int id;
    /// <summary>
    /// Cache for PlayerBio. It stays null, and the lookup runs again on each access, while the
    /// lookup or the World Cup filter yields null.
    /// </summary>
    [System.NonSerialized] private PlayerBio playerBio = null;
    public int playerBioId;
    public int imageId;
    public int overall;
    /// <summary>
    /// Cache for the Role parsed from the role string; it is filled on the first access to Role.
    /// </summary>
    [System.NonSerialized] private Role roleRef = null;
    public string role;
    public int clubId;
    public int leagueId;
    public string cardType;
    /// <summary>
    /// Default sizes are 6 and 28. The parameterized constructor replaces both arrays with the
    /// caller's own arrays, not copies.
    /// </summary>
    public int[] attributes = new int[6];
    public int[] stats = new int[28];
    /// <summary>
    /// Static, so it affects every card. When true, images come from the Players folder and on-card
    /// images get a white tint and a half-transparent shadow. When false, they come from
    /// WhitePlayers.
    /// </summary>
    public static bool faceVisualization = false;

    public FUTCard()
    {

    }

    public FUTCard(int playerBioId, int id, int imageId, int overall, string role, int clubId, int leagueId, string cardType, int[] attributes, int[] stats)
    {
        this.playerBioId = playerBioId;
        this.id = id;
        this.imageId = imageId;
        this.overall = overall;
        this.role = role;
        this.clubId = clubId;
        this.leagueId = leagueId;
        this.cardType = cardType;
        this.attributes = attributes;
        this.stats = stats;
    }

    public int Id { get { return id; } }
    /// <summary>
    /// The bio is looked up by playerBioId on first use. If this card is not a World Cup card but
    /// the bio is in the World Cup bio list, the cache is cleared and null is returned, so callers
    /// must handle null.
    /// </summary>
    public PlayerBio PlayerBio { get { if (playerBio == null) playerBio = Initializer.playerBiosCollection.getItemById(playerBioId);
            if (playerBio != null && !(Card.IsWorldCupCard) && Initializer.savedLists.wcPlayerBiosCollection.itemExistsInList(playerBio)) playerBio = null;
            return playerBio; } }
    public int ImageId { get { return imageId; } }
    public int Overall { get { return overall; } }
    public Role Role { get { if (roleRef == null) roleRef = Role.getRoleByString(role); return roleRef; } }
    /// <summary>
    /// Club and Card are resolved from their id or string on every access, with no caching, unlike
    /// Role.
    /// </summary>
    public Club Club { get { return Club.getById(clubId); } }
    public Card Card { get { return Card.getFromString(cardType); } }
    public int[] Attributes { get { return attributes; } }
    public int[] Stats { get { return stats; } }

    /// <summary>
    /// True unless a stat other than index 19 is zero on a card whose role id is not 0. When
    /// Role.Id is 0, no stat can make it false.
    /// </summary>
    public bool AreStatsAvailable
    {
        get
        {
            bool areStatsAvailable = true;
            
            for (int i = 0; i < 29; i++)
            {
                if(stats[i] == 0 && Role.Id != 0 && i != 19)
                {
                    areStatsAvailable = false;
                    break;
                }
            }

            return areStatsAvailable;
        }
    }

    /// <summary>
    /// Compares by reference with the first entry of Role.list, using the role resolved from the
    /// role string.
    /// </summary>
    public bool IsGoalkeeper { get { return Role == Role.list[0]; } }

    /// <summary>
    /// Tier by overall and Card.Id, checked in order. Overall 86+ or id 9 gives 0. Overall 83+ with
    /// id 5, or any id outside 0–5, gives 1. Any other id 5 gives 2, and ids 0–4 give 3. For
    /// example, overall 84 with id 5 gives 1, overall 80 with id 5 gives 2, and overall 80 with id
    /// 3 gives 3.
    /// </summary>
    public int PackOpenType
    {
        get
        {
            if (overall >= 86 || Card.Id == 9) return 0;
            if(overall >= 83 && Card.Id == 5 || !(new List<int>(new int[6] { 0, 1, 2, 3, 4, 5 }).Exists(i => i == Card.Id))) return 1;
            if (Card.Id == 5) return 2;
            return 3;
        }
    }

    /// <summary>
    /// The price is overall times a factor chosen by Card.Id, rounded with Mathf.RoundToInt. Id 36
    /// and unlisted ids pick their factor by overall band. For example, overall 80 with id 2 gives
    /// 320, and overall 70 with an unlisted id gives 70 × 70 = 4900.
    /// </summary>
    public int DiscardPrice
    {
        get
        {
            int price = 0;
            switch (Card.Id)
            {
                case 0:
                    price = Mathf.RoundToInt(overall * 0.3f);
                    break;
                case 1:
                    price = Mathf.RoundToInt(overall * 1.5f);
                    break;
                case 2:
                    price = Mathf.RoundToInt(overall * 4.0f);
                    break;
                case 3:
                    price = Mathf.RoundToInt(overall * 0.75f);
                    break;
                case 4:
                    price = Mathf.RoundToInt(overall * 3.5f);
                    break;
                case 5:
                    price = Mathf.RoundToInt(overall * 8.0f);
                    break;
                case 9:
                    price = Mathf.RoundToInt(overall * 1200.0f);
                    break;
                case 20:
                    price = Mathf.RoundToInt(overall * 800.0f);
                    break;
                case 25:
                    price = Mathf.RoundToInt(overall * 40.0f);
                    break;
                case 26:
                    price = Mathf.RoundToInt(overall * 140.0f);
                    break;
                case 27:
                    price = Mathf.RoundToInt(overall * 240.0f);
                    break;
                case 36:
                    // Bands: overall 64 gives 64 × 0.75 = 48, overall 70 gives 70 × 3.5 = 245, and
                    // overall 80 gives 80 × 8 = 640.
                    if (overall < 65) price = Mathf.RoundToInt(overall * 0.75f);
                    else if (overall < 75) price = Mathf.RoundToInt(overall * 3.5f);
                    else price = Mathf.RoundToInt(overall * 8.0f);
                    break;
                case 37:
                    price = Mathf.RoundToInt(overall * 1200.0f);
                    break;
                default:
                    if (overall < 65) price = Mathf.RoundToInt(overall * 20.0f);
                    else if (overall < 75) price = Mathf.RoundToInt(overall * 70.0f);
                    else price = Mathf.RoundToInt(overall * 122.0f);
                    break;
            }
            return price;
        }
    }

    /// <summary>
    /// Coroutine, to be run with StartCoroutine. The fallback sprite is loaded first because it is
    /// shown during downloads and stays when every download fails.
    /// </summary>
    public IEnumerator setImageToImageComponent(Image imageComponent, bool isOnCard)
    {
        Sprite cannotConnectSprite = Resources.Load<Sprite>("Sprites/CannotConnectToTheServer");

        // Only images placed on a card are forced to 425 × 425.
        if (isOnCard) imageComponent.GetComponent<RectTransform>().sizeDelta = new Vector2(425, 425);

        if (imageId > 0)
        {
            List<Texture2D> playerImages = FUTCardsCollector.playerImages;
            // Placeholder texture, destroyed whenever a cached or downloaded texture replaces it.
            Texture2D texture = new Texture2D(2, 2);
            // The image is hidden for one frame before the cache lookup so the old sprite isn't
            // shown meanwhile.
            imageComponent.enabled = false;
            yield return null;
            // Cached textures are named after imageId as text; a hit skips any download.
            if(playerImages.Exists(t => t.name == imageId.ToString()))
            {
                Object.Destroy(texture);
                texture = playerImages.Find(t => t.name == imageId.ToString());
                imageComponent.enabled = true;
                if (isOnCard && faceVisualization)
                {
                    imageComponent.color = Color.white;
                    imageComponent.gameObject.GetComponent<Shadow>().effectColor = new Color(0, 0, 0, 0.5f);
                }
            }
            else
            {
                imageComponent.enabled = true;
                // The fallback sprite is displayed while the request runs.
                imageComponent.sprite = cannotConnectSprite;
                if (faceVisualization)
                {
                    // The first request uses imageId. On error, a second request uses playerBioId.
                    WWW www = new WWW(ServerData.imagesUrl + "Players/" + imageId.ToString() + ".png");
                    yield return www;
                    if (www.error == null)
                    {
                        Object.Destroy(texture);
                        texture = www.texture;
                        // Naming the texture after imageId lets the cache lookup above find it
                        // next time.
                        texture.name = imageId.ToString();
                        imageComponent.enabled = true;
                        if (isOnCard)
                        {
                            imageComponent.color = Color.white;
                            imageComponent.gameObject.GetComponent<Shadow>().effectColor = new Color(0, 0, 0, 0.5f);
                        }
                        playerImages.Add(texture);
                    }
                    else
                    {
                        PlayerBio pBio = PlayerBio;
                        int[] versions = pBio?.versions;
                        www.Dispose();
                        www = new WWW(ServerData.imagesUrl + "Players/" + playerBioId.ToString() + ".png");
                        yield return www;
                        if (www.error == null)
                        {
                            Object.Destroy(texture);
                            texture = www.texture;
                            // Still named after imageId, not the bio id it was fetched by, so
                            // later lookups by imageId hit the cache.
                            texture.name = imageId.ToString();
                            imageComponent.enabled = true;
                            if (isOnCard)
                            {
                                imageComponent.color = Color.white;
                                imageComponent.gameObject.GetComponent<Shadow>().effectColor = new Color(0, 0, 0, 0.5f);
                            }
                            playerImages.Add(texture);
                        }
                        else {
                            // Disabled as a failure marker; the end of the method re-enables the
                            // image so the fallback sprite shows.
                            imageComponent.enabled = false;
                        }
                    }
                    www.Dispose();
                }
                else
                {
                    // Without faceVisualization, the WhitePlayers folder is used with the same
                    // imageId-then-playerBioId retry but no tint.
                    WWW www = new WWW(ServerData.imagesUrl + "WhitePlayers/" + imageId.ToString() + ".png");
                    yield return www;
                    if (www.error == null)
                    {
                        Object.Destroy(texture);
                        texture = www.texture;
                        texture.name = imageId.ToString();
                        imageComponent.enabled = true;
                        if (isOnCard) { }
                        playerImages.Add(texture);
                    }
                    else
                    {
                        PlayerBio pBio = PlayerBio;
                        int[] versions = pBio?.versions;
                        www.Dispose();
                        www = new WWW(ServerData.imagesUrl + "WhitePlayers/" + playerBioId.ToString() + ".png");
                        yield return www;
                        if (www.error == null)
                        {
                            Object.Destroy(texture);
                            texture = www.texture;
                            texture.name = imageId.ToString();
                            imageComponent.enabled = true;
                            if (isOnCard) { }
                            playerImages.Add(texture);
                        }
                        else
                        {
                            imageComponent.enabled = false;
                        }
                    }
                    www.Dispose();
                }
            }
            // Enabled means a texture was found or downloaded, and it becomes a sprite with a
            // centered pivot. Disabled means both downloads failed, and re-enabling shows the
            // fallback sprite set earlier.
            if (imageComponent.enabled)
            {
                imageComponent.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            }
            else
            {
                imageComponent.enabled = true;
            }
        }
        else if (isOnCard)
        {
            // A card with an image id of 0 or below shows the empty image, but only when placed on
            // a card.
            imageComponent.sprite = Resources.Load<Sprite>("Textures/EmptyImage");
        }
        yield return null;
    }

    /// <summary>
    /// Field-by-field equality that includes id. Arrays are compared element by element over this
    /// card's array lengths, and role and cardType are compared as string values.
    /// </summary>
    public bool equalParameters(FUTCard futCard)
    {
        bool equalAttributes = true;
        for (int i = 0; i < attributes.Length; i++)
        {
            if(attributes[i] != futCard.attributes[i])
            {
                equalAttributes = false;
                break;
            }
        }

        bool equalStats = true;
        for (int i = 0; i < stats.Length; i++)
        {
            if (stats[i] != futCard.stats[i])
            {
                equalStats = false;
                break;
            }
        }

        if (id == futCard.id && playerBioId == futCard.playerBioId && imageId == futCard.imageId &&
            overall == futCard.overall && role == futCard.role && clubId == futCard.clubId && leagueId == futCard.leagueId && cardType == futCard.cardType && equalAttributes && equalStats)
        {
            return true;
        }
        return false;
    }
}
