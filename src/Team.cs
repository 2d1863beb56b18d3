/*
 * Pairs either a club or a nation with a squad. It converts to and from a serializable Tag that
 * stores ids and link names instead of object references. The link name "MyClub" is handled
 * separately: its club comes from saved data, and its squad is rebuilt as a Draft squad.
 */
using UnityEngine;

public class Team {

	[System.Serializable]
	[System.Xml.Serialization.XmlType("TeamTag")]
	public class Tag {
		public string clubLinkName;
		public string nationLinkName;
		/// <summary>
		/// A value of -1 means the team has no club or no nation.
		/// </summary>
		public int clubId = -1;
		public int nationId = -1;
		public SquadTagsCollector.SquadTag squadTag;

		public Tag() { }
		public Tag(Team team) {
			if (team.club != null) {
				clubId = team.club.id;
				clubLinkName = team.club.linkName;
			}
			if (team.nation != null) {
				nationId = team.nation.id;
				nationLinkName = team.nation.linkName;
			}
			squadTag = new SquadTagsCollector.SquadTag(team.squad);
		}
	}


	Club club;
	Nation nation;
	Squad squad;

	public Team(Club club) {
		this.club = club;
		// For "MyClub" no squad is fetched here, so Squad stays null.
		if (club.linkName != "MyClub") {
			squad = club.getSquad();
		}
	}

	public Team(Club club, Squad squad) {
		this.club = club;
		this.squad = squad;
	}

	public Team(Nation nation, Squad squad) {
		this.nation = nation;
		this.squad = squad;
	}

	public Team(Tag tag) {
		if (tag.clubLinkName != "MyClub") {
			// A tag without a club id is read as a nation team.
			if (tag.clubId != -1) {
				this.club = Initializer.clubsCollection.getItemById(tag.clubId);
			}	else {
				this.nation = Initializer.savedLists.wcNationsCollection.getItemById(tag.nationId);
			}
			this.squad = new Squad(tag.squadTag, Squad.SquadTypes.Normal);
		} else {
			this.club = Initializer.savedData.Club;
			this.squad = new Squad(tag.squadTag, Squad.SquadTypes.Draft);
		}
	}

	public string Name {
		get {
			// The club takes priority. With neither a club nor a nation set, nation.Name throws.
			if (club != null) {
				return club.Name;
			}	else {
				return nation.Name;
			}
		}
	}

	public Sprite Badge {
		get {
			if (club != null) {
				return club.Sprite;
			} else {
				return nation.Sprite;
			}
		}
	}

	public Club Club {
		get {
			return club;
		}
	}

	public Nation Nation {
		get {
			return nation;
		}
	}

	public Squad Squad {
		get {
			return squad;
		}
	}

}
