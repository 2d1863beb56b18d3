/*
 * Simulates a two-team match by drawing random scores weighted by squad strength, records each
 * goal as a timed highlight, and saves or restores the match through XML tag classes. The
 * team-pair constructor starts a fresh match. simulate then sets each MatchTeam's goals, fills
 * matchHighlights in minute order and sets isMatchEnded. getResultStringAtMinute reads the score
 * back from those highlights, and the tag classes store teams and cards as ids that the tag-based
 * constructors resolve again.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

public class SimpleMatch : Match
{
    /// <summary>
    /// Kept in ascending minute order, because simulate's minute shifting and its insert position
    /// both depend on it.
    /// </summary>
    public List<MatchHighlight> matchHighlights = new List<MatchHighlight>();

    public SimpleMatch(Tag tag, Team team)
    {
        // The saved tag must hold one team tag for each entry of matchTeams. The user's team, the
        // first, is the draft's own team rather than a copy, so its edits reach the match.
        for (int i = 0; i < matchTeams.Length; i++)
        {
            matchTeams[i] = new MatchTeam(this, tag.matchTeamTags[i], i == 0 ? team : null);
        }

        isMatchEnded = tag.isMatchEnded;
        foreach (MatchHighlight.Tag matchHighlightTag in tag.matchHighlightTags)
        {
            matchHighlights.Add(new MatchHighlight(matchHighlightTag, this));
        }
    }

    public SimpleMatch(Team teamA, Team teamB)
    {
        // Highlight tags save matchTeam.id, and restoring a highlight uses that id as an index
        // into matchTeams, so a team's id must equal its position here.
        matchTeams[0] = new MatchTeam(this, teamA, 0);
        matchTeams[1] = new MatchTeam(this, teamB, 1);

        isMatchEnded = false;
    }

    public void simulate()
    {
        var squads = new Squad[] { matchTeams[0].Team.Squad, matchTeams[1].Team.Squad };
        // Each side's strength is a third of its rating plus a tenth of its chemistry. A
        // difference of zero takes the first branch, so team A counts as the favourite.
        var teamsRatingDifference = squads[0].Rating / 3 + squads[0].TeamChemistry / 10 - (squads[1].Rating / 3 + squads[1].TeamChemistry / 10);
        if (teamsRatingDifference >= 0)
        {
            var diff = teamsRatingDifference;
            // Random.Range excludes its integer maximum, hence the +1. The favourite's cap is 2 +
            // diff, up to 6, and the other side's cap drops from 2 by one for each point of diff
            // above 1: diff 1 gives caps 3 and 2, diff 2 gives 4 and 1, and diff 3 or more gives
            // the underdog 0.
            matchTeams[0].goals = UnityEngine.Random.Range(0, Mathf.Min(2 + diff, 6) + 1);
            matchTeams[1].goals = UnityEngine.Random.Range(0, Mathf.Max(0, 2 - Mathf.Max(0, diff - 1)) + 1);
            // Draws are turned into wins for the favourite, so 1-1 becomes 2-1.
            if (matchTeams[0].goals == matchTeams[1].goals)
            {
                matchTeams[0].goals += 1;
            }
        }
        else
        {
            var diff = -teamsRatingDifference;
            matchTeams[1].goals = UnityEngine.Random.Range(0, Mathf.Min(2 + diff, 6) + 1);
            matchTeams[0].goals = UnityEngine.Random.Range(0, Mathf.Max(0, 2 - Mathf.Max(0, diff - 1)) + 1);
            if (matchTeams[1].goals == matchTeams[0].goals)
            {
                matchTeams[1].goals += 1;
            }
        }
        // Upper bound for each goal's drawn minute. It drops by one per goal placed, so that even
        // after shifting past earlier goals, no minute exceeds 90.
        var minute = 90;
        foreach (MatchTeam matchTeam in matchTeams)
        {
            for (int i = 0; i < matchTeam.goals; i++)
            {
                // Picks the scorer's line: 0 gives a defender (1 in 10), 1 to 3 a midfielder (3 in
                // 10), and 4 to 9 an attacker (6 in 10).
                var role = UnityEngine.Random.Range(0, 10);
                List<SquadSlot> subSquad = new List<SquadSlot>();
                if (role == 0)
                {
                    subSquad.AddRange(System.Array.FindAll(matchTeam.Team.Squad.SquadSlots, new System.Predicate<SquadSlot>((SquadSlot ss) =>
                    {
                        return Role.rolesLists["DEFENDERS"].Exists(delegate (Role r) { return r == ss.FormationSlot.Role; });
                    })));
                }
                else if (role < 4)
                {
                    subSquad.AddRange(System.Array.FindAll(matchTeam.Team.Squad.SquadSlots, new System.Predicate<SquadSlot>((SquadSlot ss) =>
                    {
                        return Role.rolesLists["MIDFIELDERS"].Exists(delegate (Role r) { return r == ss.FormationSlot.Role; });
                    })));
                }
                else
                {
                    subSquad.AddRange(System.Array.FindAll(matchTeam.Team.Squad.SquadSlots, new System.Predicate<SquadSlot>((SquadSlot ss) =>
                    {
                        return Role.rolesLists["ATTACKERS"].Exists(delegate (Role r) { return r == ss.FormationSlot.Role; });
                    })));
                }
                var futCard = subSquad[UnityEngine.Random.Range(0, subSquad.Count)].FUTCardInteractable.FUTCard;
                // Draws a rank from 1 to minute among the minutes still free.
                int highlightMinute = UnityEngine.Random.Range(0, minute) + 1;
                // Each sorted highlight at or before the drawn minute pushes it up by one, so the
                // goal lands on an unused minute. For example, with goals at 10 and 20, a draw of
                // 19 becomes 20 after the first and then 21 after the second.
                foreach (MatchHighlight matchHighlight in matchHighlights)
                {
                    if (matchHighlight.minute <= highlightMinute)
                    {
                        highlightMinute++;
                    }
                    else
                    {
                        break;
                    }
                }
                // Inserts after the last highlight with a smaller minute, which keeps the list
                // sorted.
                matchHighlights.Insert(matchHighlights.FindLastIndex(mh => mh.minute < highlightMinute) + 1, new MatchHighlight(MatchHighlight.HighlightTypes.Goal, highlightMinute, futCard, matchTeam, this));
                minute--;
            }
        }
        isMatchEnded = true;
    }

    public string getResultStringAtMinute(int minute)
    {
        // Counts each team's goals up to and including the given minute. For example, goals for A
        // at 12 and 70 and for B at 40 give "1-1" at minute 45.
        return matchHighlights.FindAll(mh => mh.matchTeam == matchTeams[0] && mh.highlightType == MatchHighlight.HighlightTypes.Goal && mh.minute <= minute).Count + "-" + matchHighlights.FindAll(mh => mh.matchTeam == matchTeams[1] && mh.highlightType == MatchHighlight.HighlightTypes.Goal && mh.minute <= minute).Count;
    }

    public class MatchHighlight
    {
        public HighlightTypes highlightType;
        public int minute;
        public FUTCard futCard;
        public MatchTeam matchTeam;
        public SimpleMatch simpleMatch;

        public MatchHighlight(HighlightTypes highlightType, int minute, FUTCard futCard, MatchTeam matchTeam, SimpleMatch simpleMatch)
        {
            this.highlightType = highlightType;
            this.minute = minute;
            this.futCard = futCard;
            this.matchTeam = matchTeam;
            this.simpleMatch = simpleMatch;
        }

        public MatchHighlight(Tag tag, SimpleMatch match)
        {
            highlightType = (HighlightTypes)tag.highlightTypeId;
            minute = tag.minute;
            // The card is looked up by id in the shared collection, and the team id indexes the
            // match's matchTeams.
            futCard = Initializer.futCardsCollection.getItemById(tag.futCardId);
            matchTeam = match.matchTeams[tag.matchTeamId];
            simpleMatch = match;
        }

        public FUTCardInteractable futCardInteractable
        {
            get
            {
                // Resolved on every read by searching the team's squad for a slot holding this
                // card's player bio id.
                return matchTeam.Team.Squad.findSquadSlotByPlayerBioId(futCard.playerBioId).FUTCardInteractable;
            }
        }

        [System.Serializable]
        [XmlType("MatchHighlightTag")]
        public class Tag
        {
            public int highlightTypeId;
            public int minute;
            public int futCardId;
            public int matchTeamId;

            /// <summary>
            /// XmlSerializer needs a public parameterless constructor.
            /// </summary>
            public Tag() { }

            public Tag(MatchHighlight matchHighlight)
            {
                highlightTypeId = (int)matchHighlight.highlightType;
                minute = matchHighlight.minute;
                futCardId = matchHighlight.futCard.id;
                matchTeamId = matchHighlight.matchTeam.id;
            }
        }

        /// <summary>
        /// Saved tags store these numbers, so renumbering them changes how stored highlights load.
        /// </summary>
        public enum HighlightTypes
        {
            None = 0,
            Goal = 1,
            Assist = 2,
            YellowCard = 3,
            RedCard = 4,
            Substitution = 5,
            Save = 6
        }
    }

    [System.Serializable]
    [XmlType("SimpleMatchTag")]
    public class Tag
    {
        public bool isMatchEnded;
        [XmlArray("MatchTeamTags"), XmlArrayItem("MatchTeamTag")]
        public MatchTeam.Tag[] matchTeamTags = new MatchTeam.Tag[2];
        [XmlArray("MatchHighlightTags"), XmlArrayItem("MatchHighlightTag")]
        public List<MatchHighlight.Tag> matchHighlightTags = new List<MatchHighlight.Tag>();

        public Tag() { }

        /// <summary>
        /// Highlights are saved in list order, so a restored match keeps them sorted by minute.
        /// </summary>
        public Tag(SimpleMatch simpleMatch)
        {
            for (int i = 0; i < matchTeamTags.Length; i++)
            {
                matchTeamTags[i] = new MatchTeam.Tag(simpleMatch.matchTeams[i]);
            }

            isMatchEnded = simpleMatch.isMatchEnded;
            foreach (MatchHighlight matchHighlight in simpleMatch.matchHighlights)
            {
                matchHighlightTags.Add(new MatchHighlight.Tag(matchHighlight));
            }
        }
    }
}
