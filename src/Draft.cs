/*
 * Runs a draft mode from start to finish and keeps its whole state in one object that can be saved
 * and restored. A new draft offers five random formations. chooseFormation then builds the squad
 * and opens a first pick with no fixed position. chooseCard places each picked card and, on the
 * first pick, gives a random quality level to every other one of the 23 squad slots;
 * extractManagers and chooseManager add a manager, and the extractMatches coroutine draws four
 * opponents whose win count then indexes a reward table. The nested Tag classes turn live objects
 * into XML-serializable ids and indexes, and the Tag constructors rebuild them, restoring the team
 * before any selection slot because slots find their squad slot through it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;
public class Draft
{
	/// <summary>
	/// XML snapshot of a draft in which references to live objects become ids, indexes or nested
	/// tags. The list of player bio ids already in the squad is not stored; the Draft(Tag)
	/// constructor rebuilds it from the restored squad.
	/// </summary>
	[System.Serializable]
	[XmlType("DraftTag")]
	public class Tag
	{
		[XmlArray("FormationToChooseIds")]
		[XmlArrayItem("FormationToChooseId")]
		public List<int> formationToChooseIds = new List<int>();
		public Team.Tag teamTag;
		[XmlArray("SimpleMatchTags")]
		[XmlArrayItem("SimpleMatchTag")]
		public List<SimpleMatch.Tag> matchTags = new List<SimpleMatch.Tag>();
		[XmlArray("SelectionSlotTags")]
		[XmlArrayItem("SelectionSlotTag")]
		public List<SelectionSlot.Tag> selectionSlotTags = new List<SelectionSlot.Tag>();
		public SelectionSlot.Tag activeSelectionSlotTag;
		[XmlArray("ManagersTags")]
		[XmlArrayItem("ManagerTag")]
		public List<Manager.Tag> managerChoiceTags = new List<Manager.Tag>();
		public bool isWorldCupDraft;
		/// <summary>
		/// Parameterless constructor that XmlSerializer needs to create the object before it fills
		/// the fields.
		/// </summary>
		public Tag()
		{
		}
		/// <summary>
		/// Formations are saved by Id and turned back into objects with Formation.getById on load.
		/// </summary>
		public Tag(Draft draft)
		{
			foreach (Formation formation in draft.formationsToChoose)
			{
				this.formationToChooseIds.Add(formation.Id);
			}
			// Team is null until a formation is chosen, so a draft saved at the formation step has
			// no team tag.
			if (draft.team != null)
			{
				this.teamTag = new Team.Tag(draft.team);
			}
			foreach (SimpleMatch match in draft.matches)
			{
				// Match entries stay null until extractMatches fills them, so a draft saved before
				// that stores no match tags.
				if (match != null)
				{
					this.matchTags.Add(new SimpleMatch.Tag(match));
				}
			}
			// An active slot that is also in selectionSlots is written twice; on load it is
			// matched back by squad slot index and not rebuilt, so only one object exists again.
			if (draft.activeSelectionSlot != null)
			{
				this.activeSelectionSlotTag = new SelectionSlot.Tag(draft.activeSelectionSlot);
			}
			foreach (SelectionSlot selectionSlot in draft.selectionSlots)
			{
				this.selectionSlotTags.Add(new SelectionSlot.Tag(selectionSlot));
			}
			foreach (Manager manager in draft.managerChoices)
			{
				this.managerChoiceTags.Add(new Manager.Tag(manager));
			}
			this.isWorldCupDraft = draft.isWorldCupDraft;
		}
	}
	/// <summary>
	/// One reward option: a list of packs plus a credit amount. getReward returns the instance
	/// stored in the static tables, not a copy.
	/// </summary>
	public class Reward
	{
		public List<Pack> packs;
		public int credits;
		public Reward(List<Pack> packs, int credits)
		{
			this.packs = packs;
			this.credits = credits;
		}
	}
	/// <summary>
	/// Null from the Draft(bool) constructor until chooseFormation creates it; most methods below
	/// dereference it.
	/// </summary>
	private Team team;
	/// <summary>
	/// The slot whose cards are on offer right now; chooseCard sets it back to null once a card is
	/// picked.
	/// </summary>
	private Draft.SelectionSlot activeSelectionSlot;
	/// <summary>
	/// Set only at the end of extractMatches and not stored in Tag, so a restored draft starts with
	/// false.
	/// </summary>
	private bool isMatchCreationEnded;
	private bool isWorldCupDraft;
	public List<Formation> FormationsToChoose
	{
		get
		{
			return this.formationsToChoose;
		}
	}
	public Team Team
	{
		get
		{
			return this.team;
		}
	}
	public SimpleMatch[] Matches
	{
		get
		{
			return this.matches;
		}
	}
	public Draft.SelectionSlot ActiveSelectionSlot
	{
		get
		{
			return this.activeSelectionSlot;
		}
		set
		{
			this.activeSelectionSlot = value;
		}
	}
	public List<Draft.SelectionSlot> SelectionSlots
	{
		get
		{
			return this.selectionSlots;
		}
	}
	public List<Manager> ManagerChoices
	{
		get
		{
			return this.managerChoices;
		}
	}
	public bool IsMatchCreationEnded
	{
		get
		{
			return this.isMatchCreationEnded;
		}
	}
	public bool IsWorldCupDraft
	{
		get
		{
			return this.isWorldCupDraft;
		}
	}
	/// <summary>
	/// Counts matches the saved club won by looking up the club's side in each match. Every entry
	/// of matches must be non-null here, so this is meaningful only after extractMatches or a
	/// restore that read match tags.
	/// </summary>
	public int Wons
	{
		get
		{
			return Array.FindAll<SimpleMatch>(this.matches, (SimpleMatch m) => m.getMatchTeamByClub(Initializer.savedData.Club).Result == Match.Results.Won).Length;
		}
	}
	/// <summary>
	/// First match in array order that has not ended; Array.Find gives null once all have ended.
	/// </summary>
	public SimpleMatch MatchToPlay
	{
		get
		{
			return Array.Find<SimpleMatch>(this.matches, (SimpleMatch m) => !m.IsMatchEnded);
		}
	}
	/// <summary>
	/// True when every match has ended or when any match was lost, so a single loss ends the draft
	/// even with matches left. Example: won, lost, then two unplayed gives true.
	/// </summary>
	public bool IsCompleted
	{
		get
		{
			return Array.FindAll<SimpleMatch>(this.matches, (SimpleMatch m) => !m.IsMatchEnded).Length == 0 || Array.FindAll<SimpleMatch>(this.matches, (SimpleMatch m) => m.getMatchTeamByClub(Initializer.savedData.Club).Result == Match.Results.Lost).Length > 0;
		}
	}
	/// <summary>
	/// Starts a fresh draft at the formation step; team, slots, managers and matches stay empty
	/// until the later steps run.
	/// </summary>
	public Draft(bool isWorldCupDraft)
	{
		this.isWorldCupDraft = isWorldCupDraft;
		this.formationsToChoose = Draft.extractFormations();
	}
	/// <summary>
	/// Rebuilds a saved draft. Order matters: the team is restored first because the matches, the
	/// rebuilt player id list and each SelectionSlot read it.
	/// </summary>
	public Draft(Draft.Tag tag)
	{
		foreach (int formationId in tag.formationToChooseIds)
		{
			this.formationsToChoose.Add(Formation.getById(formationId));
		}
		if (tag.teamTag != null)
		{
			this.team = new Team(tag.teamTag);
		}
		// When any match tags exist, exactly matches.Length of them (four) are read, one per array
		// entry, so a saved draft must hold all of them.
		if (tag.matchTags.Count > 0)
		{
			for (int i = 0; i < this.matches.Length; i++)
			{
				this.matches[i] = new SimpleMatch(tag.matchTags[i], this.team);
			}
		}
		// Rebuilds playerBioIdsInTeamSquad from the cards already placed, because Tag does not
		// store it; card draws use it to skip players already picked, and isTeamCompleted counts
		// it.
		if (this.team != null && this.team.Squad != null)
		{
			foreach (SquadSlot squadSlot in new List<SquadSlot>(this.team.Squad.SquadSlots))
			{
				if (squadSlot.futCardExists())
				{
					this.playerBioIdsInTeamSquad.Add(squadSlot.FUTCardInteractable.FUTCard.playerBioId);
				}
			}
		}
		foreach (Draft.SelectionSlot.Tag selectionSlotTag in tag.selectionSlotTags)
		{
			this.selectionSlots.Add(new Draft.SelectionSlot(this, selectionSlotTag));
		}
		if (tag.activeSelectionSlotTag != null)
		{
			// Index -1 marks the first pick, made before it had a squad slot, so it is rebuilt as
			// an object of its own. Otherwise the active slot is looked up in selectionSlots so
			// that both point to the same object, as they did before saving.
			if (tag.activeSelectionSlotTag.squadSlotIndex == -1)
			{
				this.activeSelectionSlot = new Draft.SelectionSlot(this, tag.activeSelectionSlotTag);
			}
			else
			{
				this.activeSelectionSlot = this.selectionSlots.Find((Draft.SelectionSlot ss) => ss.squadSlot.Index == tag.activeSelectionSlotTag.squadSlotIndex);
			}
		}
		foreach (Manager.Tag managerTag in tag.managerChoiceTags)
		{
			this.managerChoices.Add(new Manager(null, managerTag));
		}
		this.isWorldCupDraft = tag.isWorldCupDraft;
	}
	/// <summary>
	/// Complete when 23 player ids have been recorded, one per squad slot, and the squad's manager
	/// is set. It needs team to be set.
	/// </summary>
	public bool isTeamCompleted()
	{
		return this.playerBioIdsInTeamSquad.Count == 23 && !this.team.Squad.Manager.isNull();
	}
	/// <summary>
	/// Picks five different formations by removing each pick from a copy of Formation.list, so that
	/// list needs at least five entries. UnityEngine.Random.Range with ints excludes its upper
	/// bound, so any index from 0 to Count - 1 can be drawn.
	/// </summary>
	public static List<Formation> extractFormations()
	{
		List<Formation> formations = new List<Formation>();
		List<Formation> remainingFormations = new List<Formation>(Formation.list);
		for (int i = 0; i < 5; i++)
		{
			Formation formation = remainingFormations[UnityEngine.Random.Range(0, remainingFormations.Count)];
			formations.Add(formation);
			remainingFormations.Remove(formation);
		}
		return formations;
	}
	/// <summary>
	/// Slots whose formation slot has a role use that role's best role group. Slots without one are
	/// mapped by squad slot index: 11 to 16 take fixed entries of ParametricSearcher.rolesLists,
	/// counted in the order it enumerates, and any other index gives null, which
	/// extractCardByDraftList reads as no role filter.
	/// </summary>
	public static List<Role> getRolesGroupBySquadSlot(SquadSlot squadSlot)
	{
		if (squadSlot.FormationSlot.Role != null)
		{
			return squadSlot.FormationSlot.Role.getBestRoleGroup();
		}
		List<List<Role>> roleGroups = new List<List<Role>>();
		List<Role> result = null;
		// Copies the values into a list so a group can be picked by position.
		foreach (KeyValuePair<string, List<Role>> rolesListsEntry in ParametricSearcher.rolesLists)
		{
			roleGroups.Add(rolesListsEntry.Value);
		}
		// Example: indexes 12 and 13 both take the group at position 0, and index 11 takes
		// position 16, so rolesLists must hold at least 17 entries.
		switch (squadSlot.Index)
		{
		case 11:
			result = roleGroups[16];
			break;
		case 12:
		case 13:
			result = roleGroups[0];
			break;
		case 14:
		case 15:
			result = roleGroups[1];
			break;
		case 16:
			result = roleGroups[2];
			break;
		default:
			result = null;
			break;
		}
		return result;
	}
	/// <summary>
	/// Builds the draft team around the chosen formation, then clears the formation choices, so
	/// index is read before the list is replaced. It opens the first pick as a VeryHigh slot with
	/// no squad slot; such a slot filters cards by the roles of all positions and gets its position
	/// only in chooseCard.
	/// </summary>
	public void chooseFormation(int index)
	{
		this.team = new Team(Initializer.savedData.Club, new Squad("DraftSquad", Squad.SquadTypes.Draft, this.formationsToChoose[index]));
		this.formationsToChoose = new List<Formation>();
		this.activeSelectionSlot = new Draft.SelectionSlot(this, null, Draft.SelectionSlot.Levels.VeryHigh);
		this.activeSelectionSlot.extractFutCards();
	}
	/// <summary>
	/// Records a picked card and places it in the selection slot's squad slot. The first call,
	/// recognised by selectionSlots being empty, also creates a selection slot for every squad
	/// position.
	/// </summary>
	public void chooseCard(Draft.SelectionSlot selectionSlot, FUTCard futCard)
	{
		if (this.selectionSlots.Count == 0)
		{
			// Places the first card where its role has the highest RolesMaxChemistry value among
			// slots that have a role. The comparison is strict, so only values above zero count
			// and the first slot with the top value wins a tie.
			SquadSlot squadSlot = null;
			int bestChemistry = 0;
			foreach (SquadSlot candidate in this.team.Squad.SquadSlots)
			{
				if (candidate.FormationSlot.Role != null)
				{
					if (candidate.FormationSlot.Role.RolesMaxChemistry[futCard.Role.Id] > bestChemistry)
					{
						squadSlot = candidate;
						bestChemistry = candidate.FormationSlot.Role.RolesMaxChemistry[futCard.Role.Id];
					}
				}
			}
			// Builds the quality levels for the 22 slots other than the first pick: 2 VeryHigh, 3
			// High, 8 Medium, 5 Low, 3 VeryLow and 1 Silver, which add up to 22.
			List<Draft.SelectionSlot.Levels> list = new List<Draft.SelectionSlot.Levels>();
			for (int i = 0; i < 2; i++)
			{
				list.Add(Draft.SelectionSlot.Levels.VeryHigh);
			}
			for (int j = 0; j < 3; j++)
			{
				list.Add(Draft.SelectionSlot.Levels.High);
			}
			for (int k = 0; k < 8; k++)
			{
				list.Add(Draft.SelectionSlot.Levels.Medium);
			}
			for (int l = 0; l < 5; l++)
			{
				list.Add(Draft.SelectionSlot.Levels.Low);
			}
			for (int m = 0; m < 3; m++)
			{
				list.Add(Draft.SelectionSlot.Levels.VeryLow);
			}
			for (int n = 0; n < 1; n++)
			{
				list.Add(Draft.SelectionSlot.Levels.Silver);
			}
			selectionSlot.squadSlot = squadSlot;
			// Walks the 23 squad slots in list order, so selectionSlots follows the order of
			// SquadSlots. Each draw removes one copy of the level it took, so every level is used
			// exactly as often as listed. The first-pick slot is stored as it is and keeps the
			// cards already drawn for it.
			for (int slotIndex = 0; slotIndex < 23; slotIndex++)
			{
				if (slotIndex != selectionSlot.squadSlot.Index)
				{
					Draft.SelectionSlot.Levels level = list[UnityEngine.Random.Range(0, list.Count)];
					this.selectionSlots.Add(new Draft.SelectionSlot(this, this.team.Squad.SquadSlots[slotIndex], level));
					list.Remove(level);
				}
				else
				{
					this.selectionSlots.Add(selectionSlot);
				}
			}
		}
		// Clearing the active slot means no pick is open; the player's id is recorded so later
		// draws skip that player.
		this.activeSelectionSlot = null;
		this.playerBioIdsInTeamSquad.Add(futCard.playerBioId);
		this.team.Squad.setFutCard(selectionSlot.squadSlot, futCard);
	}
	/// <summary>
	/// Fills managerChoices with five managers tied to the current squad and saves, so team must
	/// already be set.
	/// </summary>
	public void extractManagers()
	{
		if (this.isWorldCupDraft)
		{
			// Draws five different nations by removing each drawn index. Each manager's league is
			// taken from the first card in futCardsCollection that matches the card id test and
			// that nation, so such a card must exist for every nation drawn.
			List<int> nationIndexes = new List<int>();
			for (int i = 0; i < Initializer.savedLists.wcNationsCollection.list.Count; i++)
			{
				nationIndexes.Add(i);
			}
			for (int j = 0; j < 5; j++)
			{
				int nationIndex = nationIndexes[UnityEngine.Random.Range(0, nationIndexes.Count)];
				nationIndexes.Remove(nationIndex);
				int nationId = Initializer.savedLists.wcNationsCollection.list[nationIndex].id - 1000000;
				FUTCard futCard = Initializer.futCardsCollection.list.Find((FUTCard fc) => fc.Card.Id == 36 && fc.PlayerBio.nationId == nationId);
				this.managerChoices.Add(new Manager(this.team.Squad, string.Empty, futCard.leagueId, nationId));
			}
		}
		else
		{
			int excludedLeagueIndex = Initializer.leaguesCollection.list.FindIndex((League l) => l.id == 2118);
			for (int k = 0; k < 5; k++)
			{
				int leagueId = -1;
				// Nations come from mainNationIds and may repeat among the five managers. The
				// first two managers draw their league from mainLeaguesIds and the other three
				// from all leagues.
				int nationId = Draft.mainNationIds[UnityEngine.Random.Range(0, Draft.mainNationIds.Count)];
				if (k < 2)
				{
					leagueId = Draft.mainLeaguesIds[UnityEngine.Random.Range(0, Draft.mainLeaguesIds.Count)];
				}
				else
				{
					// Draws among Count - 1 indices and shifts those at or past excludedLeagueIndex up by
					// one, so the league with id 2118 is never drawn. Example: 10 leagues with 2118
					// at index 4: draws 0..8 map to 0,1,2,3,5,...,9.
					int leagueIndex = UnityEngine.Random.Range(0, Initializer.leaguesCollection.list.Count - 1);
					if (leagueIndex >= excludedLeagueIndex)
					{
						leagueIndex++;
					}
					leagueId = Initializer.leaguesCollection.list[leagueIndex].id;
				}
				this.managerChoices.Add(new Manager(this.team.Squad, string.Empty, leagueId, nationId));
			}
			// Swaps each position with a random one, so the main-league managers are not always
			// the first two offered.
			for (int l = 0; l < this.managerChoices.Count; l++)
			{
				int swapIndex = UnityEngine.Random.Range(0, this.managerChoices.Count);
				Manager value = this.managerChoices[l];
				this.managerChoices[l] = this.managerChoices[swapIndex];
				this.managerChoices[swapIndex] = value;
			}
		}
		// Saves in both branches, once managerChoices is complete.
		DraftSavesData.save();
	}
	/// <summary>
	/// Sets the squad's manager, which isTeamCompleted checks, and empties the choices so a later
	/// save stores none.
	/// </summary>
	public void chooseManager(Manager manager)
	{
		this.team.Squad.Manager = manager;
		this.managerChoices = new List<Manager>();
	}
	/// <summary>
	/// Coroutine that fills the four match entries with one opponent each, yielding a frame between
	/// steps so the loading text and slider, when loadingTransform is given, can redraw. Match i
	/// draws its opponent from list i of the draft lists, nations for a World Cup draft and clubs
	/// otherwise, so those collections need a list for each match index.
	/// </summary>
	public IEnumerator extractMatches(Transform loadingTransform)
	{
		if (loadingTransform != null)
		{
			loadingTransform.Find("LoadingText").GetComponent<Text>().text = "CREATING DRAFT - " + 0 + "%";
			loadingTransform.Find("LoadingSlider").GetComponent<Slider>().value = 0;
		}
		yield return null;
		for (int i = 0; i < this.matches.Length; i++)
		{
			if (loadingTransform != null)
			{
				// Progress is (i + 1) * 25, giving 25, 50, 75 and 100 for the four matches.
				loadingTransform.Find("LoadingText").GetComponent<Text>().text = "CREATING DRAFT - " + (i + 1) * 25 + "%";
				loadingTransform.Find("LoadingSlider").GetComponent<Slider>().value = (i + 1) * 25;
			}
			if (this.isWorldCupDraft)
			{
				Nation nation = Initializer.draftListsCollection.worldCupNationListsClasses[i][UnityEngine.Random.Range(0, Initializer.draftListsCollection.worldCupNationListsClasses[i].Count)];
				Squad squad = nation.getSquad();
                matches[i] = new SimpleMatch(team, new Team(nation, squad));
            }
			else
			{
				Club club = Initializer.draftListsCollection.clubListsClasses[i][UnityEngine.Random.Range(0, Initializer.draftListsCollection.clubListsClasses[i].Count)];
				Squad squad = club.getSquad();
                matches[i] = new SimpleMatch(team, new Team(club, squad));
            }
			yield return null;
		}
		if (loadingTransform != null)
		{
			loadingTransform.Find("LoadingText").GetComponent<Text>().text = "CREATING DRAFT - 100%";
			loadingTransform.Find("LoadingSlider").GetComponent<Slider>().value = 100;
		}
		// The draft is saved before isMatchCreationEnded is set, so callers waiting on the flag
		// see it only after the save.
		DraftSavesData.save();
		this.isMatchCreationEnded = true;
		yield return null;
		yield break;
	}
	/// <summary>
	/// Uses the win count as the tier index, so both tables need a tier for every count from 0 to
	/// matches.Length, five in all. Example: three wins draw one of the three options in tier 3 at
	/// random.
	/// </summary>
	public Draft.Reward getReward()
	{
		int wons = this.Wons;
		if (this.isWorldCupDraft)
		{
			return Draft.wcRewardsListsClasses[wons][UnityEngine.Random.Range(0, Draft.wcRewardsListsClasses[wons].Count)];
		}
		return Draft.rewardsListsClasses[wons][UnityEngine.Random.Range(0, Draft.rewardsListsClasses[wons].Count)];
    }
    #region Internal Var
    /// <summary>
    /// Id pools that extractManagers draws from for drafts that are not World Cup drafts.
    /// </summary>
    static List<int> mainLeaguesIds = new List<int> { 13, 53, 31, 19, 16 };
    static List<int> mainNationIds = new List<int> { 52, 54, 14, 18, 21, 27, 34, 38, 45 };
    /// <summary>
    /// Player bio ids already picked; used to keep a player from being offered again and to count
    /// picks in isTeamCompleted.
    /// </summary>
    private List<int> playerBioIdsInTeamSquad = new List<int>();
    private List<Formation> formationsToChoose = new List<Formation>();
    /// <summary>
    /// Fixed at four; its length sets how many matches are created, restored and counted.
    /// </summary>
    private SimpleMatch[] matches = new SimpleMatch[4];
    /// <summary>
    /// One entry per squad slot once the first card is chosen; empty before that.
    /// </summary>
    private List<Draft.SelectionSlot> selectionSlots = new List<Draft.SelectionSlot>();
    private List<Manager> managerChoices = new List<Manager>();
    /// <summary>
    /// Reward options per tier, indexed by wins, each option in a tier equally likely. The tables
    /// are built when Draft's static fields are initialized, so Pack.getById must be able to
    /// resolve its ids by then.
    /// </summary>
    static List<List<Draft.Reward>> rewardsListsClasses = new List<List<Draft.Reward>>
	{
		new List<Draft.Reward>
		{
			new Draft.Reward(new List<Pack>
			{
				Pack.getById(1),
				Pack.getById(6)
			}, 0),
			new Draft.Reward(new List<Pack>
			{
				Pack.getById(6),
				Pack.getById(6),
				Pack.getById(6)
			}, 0)
		},
		new List<Draft.Reward>
		{
			new Draft.Reward(new List<Pack>
			{
				Pack.getById(1),
				Pack.getById(2)
			}, 0),
			new Draft.Reward(new List<Pack>
			{
				Pack.getById(1),
				Pack.getById(1),
				Pack.getById(1)
			}, 0)
		},
		new List<Draft.Reward>
		{
			new Draft.Reward(new List<Pack>
			{
				Pack.getById(1),
				Pack.getById(1),
				Pack.getById(2)
			}, 0),
			new Draft.Reward(new List<Pack>
			{
				Pack.getById(2),
				Pack.getById(2)
			}, 0),
			new Draft.Reward(new List<Pack>
			{
				Pack.getById(10)
			}, 0)
		},
		new List<Draft.Reward>
		{
			new Draft.Reward(new List<Pack>
			{
				Pack.getById(2),
				Pack.getById(2),
				Pack.getById(2)
			}, 0),
			new Draft.Reward(new List<Pack>
			{
				Pack.getById(2),
				Pack.getById(3)
			}, 0),
			new Draft.Reward(new List<Pack>
			{
				Pack.getById(2),
				Pack.getById(10)
			}, 0)
		},
		new List<Draft.Reward>
		{
			new Draft.Reward(new List<Pack>
			{
				Pack.getById(3),
				Pack.getById(3),
				Pack.getById(3)
			}, 0),
			new Draft.Reward(new List<Pack>
			{
				Pack.getById(3),
				Pack.getById(3),
				Pack.getById(8)
			}, 0),
			new Draft.Reward(new List<Pack>
			{
				Pack.getById(3),
				Pack.getById(3),
				Pack.getById(10)
			}, 0),
			new Draft.Reward(new List<Pack>
			{
				Pack.getById(3),
				Pack.getById(3),
				Pack.getById(83)
			}, 0),
			new Draft.Reward(new List<Pack>
			{
				Pack.getById(3),
				Pack.getById(4)
			}, 25000),
			new Draft.Reward(new List<Pack>
			{
				Pack.getById(3),
				Pack.getById(10)
			}, 40000),
			new Draft.Reward(new List<Pack>
			{
				Pack.getById(4),
				Pack.getById(4)
			}, 0),
			new Draft.Reward(new List<Pack>
			{
				Pack.getById(69),
				Pack.getById(4)
			}, 0),
			new Draft.Reward(new List<Pack>
			{
				Pack.getById(92),
				Pack.getById(4)
			}, 0),
			new Draft.Reward(new List<Pack>
			{
				Pack.getById(5)
			}, 50000)
		}
	};
    /// <summary>
    /// Same shape as rewardsListsClasses, used for World Cup drafts; tiers 0 to 2 hold the same
    /// packs, and tiers 3 and 4 swap in other pack ids.
    /// </summary>
    static List<List<Draft.Reward>> wcRewardsListsClasses = new List<List<Draft.Reward>>
	{
		new List<Draft.Reward>
		{
			new Draft.Reward(new List<Pack>
			{
				Pack.getById(1),
				Pack.getById(6)
			}, 0),
			new Draft.Reward(new List<Pack>
			{
				Pack.getById(6),
				Pack.getById(6),
				Pack.getById(6)
			}, 0)
		},
		new List<Draft.Reward>
		{
			new Draft.Reward(new List<Pack>
			{
				Pack.getById(1),
				Pack.getById(2)
			}, 0),
			new Draft.Reward(new List<Pack>
			{
				Pack.getById(1),
				Pack.getById(1),
				Pack.getById(1)
			}, 0)
		},
		new List<Draft.Reward>
		{
			new Draft.Reward(new List<Pack>
			{
				Pack.getById(1),
				Pack.getById(1),
				Pack.getById(2)
			}, 0),
			new Draft.Reward(new List<Pack>
			{
				Pack.getById(2),
				Pack.getById(2)
			}, 0),
			new Draft.Reward(new List<Pack>
			{
				Pack.getById(10)
			}, 0)
		},
		new List<Draft.Reward>
		{
			new Draft.Reward(new List<Pack>
			{
				Pack.getById(2),
				Pack.getById(2),
				Pack.getById(2)
			}, 0),
			new Draft.Reward(new List<Pack>
			{
				Pack.getById(2),
				Pack.getById(97)
			}, 0),
			new Draft.Reward(new List<Pack>
			{
				Pack.getById(2),
				Pack.getById(10)
			}, 0)
		},
		new List<Draft.Reward>
		{
			new Draft.Reward(new List<Pack>
			{
				Pack.getById(97),
				Pack.getById(97),
				Pack.getById(97)
			}, 0),
			new Draft.Reward(new List<Pack>
			{
				Pack.getById(97),
				Pack.getById(97),
				Pack.getById(96)
			}, 0),
			new Draft.Reward(new List<Pack>
			{
				Pack.getById(97),
				Pack.getById(97),
				Pack.getById(10)
			}, 0),
			new Draft.Reward(new List<Pack>
			{
				Pack.getById(97),
				Pack.getById(97),
				Pack.getById(83)
			}, 0),
			new Draft.Reward(new List<Pack>
			{
				Pack.getById(97),
				Pack.getById(4)
			}, 25000),
			new Draft.Reward(new List<Pack>
			{
				Pack.getById(97),
				Pack.getById(10)
			}, 40000),
			new Draft.Reward(new List<Pack>
			{
				Pack.getById(4),
				Pack.getById(4)
			}, 0),
			new Draft.Reward(new List<Pack>
			{
				Pack.getById(69),
				Pack.getById(4)
			}, 0),
			new Draft.Reward(new List<Pack>
			{
				Pack.getById(92),
				Pack.getById(4)
			}, 0),
			new Draft.Reward(new List<Pack>
			{
				Pack.getById(98)
			}, 50000)
		}
	};
    #endregion
	/// <summary>
	/// One pick: a squad slot, a quality level and the cards drawn for it. squadSlot is null only
	/// for the first pick, until chooseCard places it.
	/// </summary>
	public class SelectionSlot
	{
		/// <summary>
		/// Tag stores these as their int value, so reordering or inserting members changes what
		/// saved drafts load as.
		/// </summary>
		public enum Levels
		{
			VeryHigh,
			High,
			Medium,
			Low,
			VeryLow,
			Silver
		}
		[System.Serializable]
		[XmlType("SelectionSlotTag")]
		public class Tag
		{
			/// <summary>
			/// Index into the squad's slots, or -1 when the slot had no squad slot.
			/// </summary>
			public int squadSlotIndex;
			public int levelIndex;
			[XmlArray("ExtractedFutCardIds")]
			[XmlArrayItem("ExtractedFutCardId")]
			public List<int> extractedFutCardIds = new List<int>();
			public Tag()
			{
			}
			public Tag(Draft.SelectionSlot selectionSlot)
			{
				if (selectionSlot.squadSlot != null)
				{
					this.squadSlotIndex = selectionSlot.squadSlot.Index;
				}
				else
				{
					this.squadSlotIndex = -1;
				}
				this.levelIndex = (int)selectionSlot.level;
				foreach (FUTCard futCard in selectionSlot.extractedFutCards)
				{
					this.extractedFutCardIds.Add(futCard.id);
				}
			}
		}
		public Draft draft;
		public SquadSlot squadSlot;
		public Draft.SelectionSlot.Levels level;
		public List<FUTCard> extractedFutCards = new List<FUTCard>();
		public SelectionSlot(Draft draft, SquadSlot squadSlot, Draft.SelectionSlot.Levels level)
		{
			this.draft = draft;
			this.squadSlot = squadSlot;
			this.level = level;
		}
		/// <summary>
		/// Needs draft.team already restored, since it finds the squad slot through it; card ids
		/// are resolved through futCardsCollection.
		/// </summary>
		public SelectionSlot(Draft draft, Draft.SelectionSlot.Tag tag)
		{
			this.draft = draft;
			if (tag.squadSlotIndex != -1)
			{
				this.squadSlot = draft.team.Squad.SquadSlots[tag.squadSlotIndex];
			}
			else
			{
				this.squadSlot = null;
			}
			this.level = (Draft.SelectionSlot.Levels)tag.levelIndex;
			foreach (int futCardId in tag.extractedFutCardIds)
			{
				this.extractedFutCards.Add(Initializer.futCardsCollection.getItemById(futCardId));
			}
		}
		/// <summary>
		/// Fills extractedFutCards through a fixed sequence of list draws chosen by level and draft
		/// type, then shuffles and saves. Each call's maxCards caps the total cards in the slot,
		/// not the cards added by that call, so later calls only top up. Example, VeryHigh club
		/// draft: icons are tried at 1 in 5 for up to two cards; if none came, the next call surely
		/// adds one card; the final calls, with chances 1, fill the slot to five.
		/// </summary>
		public void extractFutCards()
		{
			if (!this.draft.isWorldCupDraft)
			{
				switch (this.level)
				{
				case Draft.SelectionSlot.Levels.VeryHigh:
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.Icons, 5, 2);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.Gold_92_99_Special, 1, 1);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.Gold_92_99_Special, 3, 3);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.Gold_92_99_Normal, 1, 2);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.Gold_92_99_Normal, 2, 3);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.Gold_88_91_Special, 1, 3);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.Gold_88_91_Special, 3, 4);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.Gold_88_91_Normal, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.Gold_85_87_Special, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.Gold_85_87_Normal, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.Gold_81_84_Special, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.Gold_81_84_Normal, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.Gold_75_80_Special, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.Gold_75_80_Normal, 1, 5);
					break;
				case Draft.SelectionSlot.Levels.High:
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.Gold_92_99_Special, 3, 1);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.Gold_92_99_Normal, 2, 1);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.Gold_88_91_Special, 1, 1);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.Gold_88_91_Special, 3, 2);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.Gold_88_91_Normal, 1, 3);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.Gold_85_87_Special, 2, 4);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.Gold_85_87_Normal, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.Gold_81_84_Special, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.Gold_81_84_Normal, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.Gold_75_80_Special, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.Gold_75_80_Normal, 1, 5);
					break;
				case Draft.SelectionSlot.Levels.Medium:
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.Gold_85_87_Special, 1, 1);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.Gold_85_87_Special, 3, 3);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.Gold_85_87_Normal, 1, 4);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.Gold_85_87_Normal, 3, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.Gold_81_84_Special, 3, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.Gold_81_84_Normal, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.Gold_75_80_Special, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.Gold_75_80_Normal, 1, 5);
					break;
				case Draft.SelectionSlot.Levels.Low:
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.Gold_81_84_Special, 1, 1);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.Gold_81_84_Special, 2, 3);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.Gold_81_84_Normal, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.Gold_75_80_Special, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.Gold_75_80_Normal, 1, 5);
					break;
				case Draft.SelectionSlot.Levels.VeryLow:
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.Gold_75_80_Special, 5, 2);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.Gold_75_80_Normal, 1, 5);
					break;
				case Draft.SelectionSlot.Levels.Silver:
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.Silvers, 1, 5);
					break;
				}
			}
			else
			{
				switch (this.level)
				{
				case Draft.SelectionSlot.Levels.VeryHigh:
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_Icons, 2, 1);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_Icons, 3, 2);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_92_99, 1, 2);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_92_99, 2, 3);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_88_91, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_85_87, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_81_84, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_75_80, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_0_74, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_92_99, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_Icons, 1, 5);
					break;
				case Draft.SelectionSlot.Levels.High:
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_92_99, 1, 1);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_92_99, 2, 2);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_88_91, 1, 3);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_85_87, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_81_84, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_75_80, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_0_74, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_88_91, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_92_99, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_Icons, 1, 5);
					break;
				case Draft.SelectionSlot.Levels.Medium:
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_88_91, 1, 1);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_88_91, 2, 2);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_85_87, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_81_84, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_75_80, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_0_74, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_88_91, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_92_99, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_Icons, 1, 5);
					break;
				case Draft.SelectionSlot.Levels.Low:
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_85_87, 1, 1);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_85_87, 2, 2);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_81_84, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_75_80, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_0_74, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_85_87, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_88_91, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_92_99, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_Icons, 1, 5);
					break;
				case Draft.SelectionSlot.Levels.VeryLow:
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_81_84, 1, 1);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_81_84, 2, 2);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_75_80, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_0_74, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_81_84, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_85_87, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_88_91, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_92_99, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_Icons, 1, 5);
					break;
				case Draft.SelectionSlot.Levels.Silver:
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_75_80, 1, 1);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_75_80, 2, 2);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_0_74, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_75_80, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_81_84, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_85_87, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_88_91, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_92_99, 1, 5);
					this.extractCardByDraftList(DraftListsCollector.DraftListTypes.WC_Icons, 1, 5);
					break;
				}
			}
			// Swaps each position with a random one, so the order shown does not reveal which list
			// a card came from.
			for (int i = 0; i < this.extractedFutCards.Count; i++)
			{
				int index = UnityEngine.Random.Range(0, this.extractedFutCards.Count);
				FUTCard value = this.extractedFutCards[i];
				this.extractedFutCards[i] = this.extractedFutCards[index];
				this.extractedFutCards[index] = value;
			}
			DraftSavesData.save();
		}
		/// <summary>
		/// Adds cards from one draft list, one at a time, while the slot holds fewer than maxCards.
		/// Before each card a 1 in chances roll must succeed, and chances 1 always does; the first
		/// failed roll or an empty candidate pool ends the call. The id-tag list and the player bio
		/// id array are read by the same index, so they must line up entry by entry.
		/// </summary>
		public void extractCardByDraftList(DraftListsCollector.DraftListTypes draftListType, int chances, int maxCards)
		{
			IdTagsCollector draftListIdTagsCollector = Initializer.draftListsCollection.getIdTagsCollectorByDraftListType(draftListType);
			int[] draftListPlayerBioIdsList = Initializer.draftListsCollection.getPlayerBioIdsListByDraftListType(draftListType);
			List<Role> roleGroup = null;
			// With no squad slot, the first pick accepts the roles of every position in the
			// formation, merged without duplicates.
			if (this.squadSlot != null)
			{
				roleGroup = Draft.getRolesGroupBySquadSlot(this.squadSlot);
			}
			else
			{
				roleGroup = new List<Role>();
				foreach (SquadSlot teamSquadSlot in this.draft.team.Squad.SquadSlots)
				{
					if (teamSquadSlot.FormationSlot.Role != null)
					{
						roleGroup.AddRange(teamSquadSlot.FormationSlot.Role.getBestRoleGroup().FindAll((Role r) => !roleGroup.Exists((Role e) => e == r)));
					}
				}
			}
			List<int> excludedIndexes = new List<int>();
			for (int cardCount = this.extractedFutCards.Count; cardCount < maxCards; cardCount++)
			{
				// Rebuilt on every pass because each added card excludes its own player from the
				// next draw.
				excludedIndexes = new List<int>();
				for (int i = 0; i < draftListIdTagsCollector.list.Count; i++)
				{
					// An entry is excluded if its player is already offered in this slot or
					// already in the squad, so a player never shows up twice. It is also excluded
					// if its role is outside the slot's role group. When roleGroup is null, as for
					// bench slots with no mapped group, the role check is skipped.
					if (this.extractedFutCards.Exists((FUTCard fc) => fc.playerBioId == draftListPlayerBioIdsList[i]) || this.draft.playerBioIdsInTeamSquad.Exists((int pbId) => pbId == draftListPlayerBioIdsList[i]) || (roleGroup != null && !roleGroup.Exists((Role r) => r.Id == draftListIdTagsCollector.list[i].type)))
					{
						excludedIndexes.Add(i);
					}
				}
				if (UnityEngine.Random.Range(0, chances) != 0 || draftListIdTagsCollector.list.Count - excludedIndexes.Count <= 0)
				{
					break;
				}
				// Draws a position among the cards still allowed, then maps it back to a real
				// index. Each excluded index at or below the running value pushes it up by one.
				// This works because excludedIndexes is filled in ascending order. Example: 6 entries,
				// excluded {1, 3}, draw 2: 1 ≤ 2 gives 3, then 3 ≤ 3 gives 4, so index 4 is taken,
				// the third allowed entry (0, 2, 4).
				int cardIndex = UnityEngine.Random.Range(0, draftListIdTagsCollector.list.Count - excludedIndexes.Count);
				foreach (int excludedIndex in excludedIndexes)
				{
					if (excludedIndex > cardIndex)
					{
						break;
					}
					cardIndex++;
				}
				this.extractedFutCards.Add(Initializer.futCardsCollection.getItemById(draftListIdTagsCollector.list[cardIndex].id));
			}
		}
	}
}
