/*
 * Holds the current transfer market search criteria. Setting a non-null PlayerBio also sets Nation
 * from it, and setting League to null clears Club; the other properties are plain storage.
 * cardsLists and rolesLists supply the keys that filter entries store in CardsDictionaryKey and
 * RolesDictionaryKey.
 */
using System.Collections.Generic;

public class TransferMarketFilterSearcher 
{
    private PlayerBio playerBio;
    private string cardsDictionaryKey;
    private string rolesDictionaryKey;
    private Nation nation;
    private League league;
    private Club club;
    /// <summary>
    /// Four slots starting at zero; PriceRanges returns this same array, so callers change the
    /// ranges in place.
    /// </summary>
    private int[] priceRanges = new int[4];
    /// <summary>
    /// Static initialisers copy the dictionary references once, so later reassignment of
    /// Card.cardsLists or Role.rolesLists is not seen here.
    /// </summary>
    public static Dictionary<string, List<Card>> cardsLists = Card.cardsLists;
    public static Dictionary<string, List<Role>> rolesLists = Role.rolesLists;

    public PlayerBio PlayerBio
    {
        get => playerBio;
        set
        {
            playerBio = value;

            // A null PlayerBio leaves Nation unchanged.
            if(playerBio != null)
            {
                Nation = playerBio.Nation;
            }
        }
    }
    public string CardsDictionaryKey { get => cardsDictionaryKey; set => cardsDictionaryKey = value; }
    public string RolesDictionaryKey { get => rolesDictionaryKey; set => rolesDictionaryKey = value; }
    public Nation Nation { get => nation; set => nation = value; }
    public League League
    {
        get => league;
        set
        {
            league = value;

            if(league == null)
            {
                Club = null;
            }
        }
    }
    public Club Club { get => club; set => club = value; }
    public int[] PriceRanges { get => priceRanges; }
   
}
