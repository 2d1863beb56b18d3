/*
 * Filters cards from one of two reference collections by optional criteria: role list key, card
 * list key, league, club, nation and player name. Results are returned as an IdTagsCollector.
 * search() first narrows player bios by nation and name, then tests each card against every
 * criterion that is set, and an IdTag reference takes precedence over a FUTCard reference. With no
 * criterion set, it returns the IdTag reference itself or wraps every card of the FUTCard
 * reference. getBestRoleGroup is a separate static table from role id to a group number.
 */
using System.Collections.Generic;

public class ParametricSearcher {
    IdTagsCollector _referenceIdTagCollection;
    FUTCardsCollector _referenceFutCardCollection;
    string playerBioName;
    string rolesDictionaryKey;
    string cardsDictionaryKey;
    League league;
    Club club;
    Nation nation;
    bool myClub;
    public enum Parameters {
        Role,
        Nation,
        League,
        Club,
        Card,
    }
    /// <summary>
    /// These alias Role.rolesLists and Card.cardsLists. search indexes them by key, so a key that
    /// is not present throws KeyNotFoundException.
    /// </summary>
    public static Dictionary<string, List<Role>> rolesLists = Role.rolesLists;
    public static Dictionary<string, List<Card>> cardsLists = Card.cardsLists;

    /// <summary>
    /// Only the IdTag reference is set here; the FUTCard branch of search needs
    /// ReferenceFUTCardCollection set and the IdTag reference null.
    /// </summary>
    public ParametricSearcher(IdTagsCollector referenceIdTagCollection) {
        this._referenceIdTagCollection = referenceIdTagCollection;
    }

    public IdTagsCollector ReferenceIdTagCollection {
        get {
            return _referenceIdTagCollection;
        }
        set {
            _referenceIdTagCollection = value;
        }
    }

    public FUTCardsCollector ReferenceFUTCardCollection {
        get {
            return _referenceFutCardCollection;
        }
        set {
            _referenceFutCardCollection = value;
        }
    }

    public string PlayerBioName {
        get {
            return playerBioName;
        }
        set {
            playerBioName = value;
        }
    }

    public string RolesDictionaryKey {
        get {
            return rolesDictionaryKey;
        }
        set {
            rolesDictionaryKey = value;
        }
    }

    public string CardsDictionaryKey {
        get {
            return cardsDictionaryKey;
        }
        set {
            cardsDictionaryKey = value;
        }
    }

    public League League {
        get {
            return league;
        }
        set {
            league = value;
        }
    }

    public Club Club {
        get {
            return club;
        }
        set {
            club = value;
        }
    }

    public Nation Nation {
        get {
            return nation;
        }
        set {
            nation = value;
        }
    }

    public bool MyClub {
        get {
            return myClub;
        }
        set {
            myClub = value;
        }
    }

    /// <summary>
    /// Fixed table from role Id to a group number: ids 1 and 2 share 3, ids 4 and 5 share 4, and
    /// the other listed ids each get their own value. Any id outside 0–16 returns -1. Example: role
    /// Id 9 returns 11.
    /// </summary>
    public static int getBestRoleGroup(Role role) {
        int roleGroupValue = -1;
        switch (role.Id) {
            case 0: {
                    roleGroupValue = 16;
                    break;
                }
            case 1:
            case 2: {
                    roleGroupValue = 3;
                    break;
                }
            case 3: {
                    roleGroupValue = 19;
                    break;
                }
            case 4:
            case 5: {
                    roleGroupValue = 4;
                    break;
                }
            case 6: {
                    roleGroupValue = 5;
                    break;
                }
            case 7: {
                    roleGroupValue = 8;
                    break;
                }
            case 8: {
                    roleGroupValue = 6;
                    break;
                }
            case 9: {
                    roleGroupValue = 11;
                    break;
                }
            case 10: {
                    roleGroupValue = 7;
                    break;
                }
            case 11: {
                    roleGroupValue = 10;
                    break;
                }
            case 12: {
                    roleGroupValue = 14;
                    break;
                }
            case 13: {
                    roleGroupValue = 13;
                    break;
                }
            case 14: {
                    roleGroupValue = 9;
                    break;
                }
            case 15: {
                    roleGroupValue = 15;
                    break;
                }
            case 16: {
                    roleGroupValue = 12;
                    break;
                }
        }
        return roleGroupValue;
    }

    public IdTagsCollector search() {
        IdTagsCollector results = new IdTagsCollector();
        // A criterion counts as set whenever it is non-null. With none set, the reference
        // collection is returned as the same object, not a copy, so a caller that changes the
        // result changes the reference. When the IdTag reference is null, the FUTCard reference
        // must be set for the loop below.
        if (rolesDictionaryKey == null && nation == null && league == null && club == null && cardsDictionaryKey == null && playerBioName == null) {
            if (_referenceIdTagCollection != null) {
                return _referenceIdTagCollection;
            } else {
                foreach (FUTCard futCard in _referenceFutCardCollection.list) {
                    // Wrapped cards get zero for the tag's two other values.
                    results.list.Add(new IdTagsCollector.IdTag(futCard.Id, 0, 0));
                }
                return results;
            }
        }
        // The list stays null when neither nation nor name is set, which skips the bio check. An
        // empty list means no card can match.
        List<int> playerBiosIds = null;
        if (nation != null || playerBioName != null) {
            playerBiosIds = new List<int>();
            foreach (PlayerBio playerBio in Initializer.playerBiosCollection.list) {
                // A bio passes when each criterion that is set matches: the nation id and the name
                // test through matchName.
                if (nation == null || playerBio.nationId == nation.id) {
                    if (playerBioName == null || playerBio.matchName(playerBioName)) {
                        playerBiosIds.Add(playerBio.id);
                    }
                }
            }
        }
        // Cards are looked up by tag id in Initializer.futCardsCollection, and a match keeps the
        // original IdTag object with its values instead of creating a new one.
        if (_referenceIdTagCollection != null) {
            foreach (IdTagsCollector.IdTag idTag in _referenceIdTagCollection.list) {
                bool matchesParameters = true;
                FUTCard futCard = Initializer.futCardsCollection.getItemById(idTag.id);
                // Every check is guarded by matchesParameters, so the first failing criterion
                // skips the rest for that card.
                if (matchesParameters && rolesDictionaryKey != null && !rolesLists[rolesDictionaryKey].Exists(r => { return r == futCard.Role; })) {
                    matchesParameters = false;
                }
                if (matchesParameters && cardsDictionaryKey != null && !cardsLists[cardsDictionaryKey].Exists(c => { return c == futCard.Card; })) {
                    matchesParameters = false;
                }
                if (matchesParameters && league != null && futCard.leagueId != league.id) {
                    matchesParameters = false;
                }
                if (matchesParameters && club != null && futCard.clubId != club.id) {
                    matchesParameters = false;
                }
                int playerBioId = futCard.playerBioId;
                if (matchesParameters && playerBiosIds != null && !playerBiosIds.Exists(i => { return playerBioId == i; })) {
                    matchesParameters = false;
                }
                // Cards whose player bio id is listed in FUTCardsCollector.unexistentPlayerBioIds
                // are dropped whenever any criterion is set; the early return above does not apply
                // this filter.
                if (matchesParameters && FUTCardsCollector.unexistentPlayerBioIds.Exists(i => { return playerBioId == i; })) {
                    matchesParameters = false;
                }
                if (matchesParameters) {
                    results.list.Add(idTag);
                }
            }
        } else if (_referenceFutCardCollection != null) {
            // Used only when the IdTag reference is null; the checks are the same, but each match
            // becomes a new IdTag with zero values.
            foreach (FUTCard futCard in _referenceFutCardCollection.list) {
                {
                    bool matchesParameters = true;
                    if (matchesParameters && rolesDictionaryKey != null && !rolesLists[rolesDictionaryKey].Exists(r => { return r == futCard.Role; })) {
                        matchesParameters = false;
                    }
                    if (matchesParameters && cardsDictionaryKey != null && !cardsLists[cardsDictionaryKey].Exists(c => { return c == futCard.Card; })) {
                        matchesParameters = false;
                    }
                    if (matchesParameters && league != null && futCard.leagueId != league.id) {
                        matchesParameters = false;
                    }
                    if (matchesParameters && club != null && futCard.clubId != club.id) {
                        matchesParameters = false;
                    }
                    int playerBioId = futCard.playerBioId;
                    if (matchesParameters && playerBiosIds != null && !playerBiosIds.Exists(i => { return playerBioId == i; })) {
                        matchesParameters = false;
                    }
                    if (matchesParameters && FUTCardsCollector.unexistentPlayerBioIds.Exists(i => { return playerBioId == i; })) {
                        matchesParameters = false;
                    }
                    if (matchesParameters) {
                        results.list.Add(new IdTagsCollector.IdTag(futCard.Id, 0, 0));
                    }
                }
            }
        }
        // An empty collection is returned when some criterion is set but both references are null.
        return results;
    }
}
