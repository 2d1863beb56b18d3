/*
 * Holds a list of squad snapshots that can be written as XML under SquadTagsCollection, with
 * lookups by id.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
[XmlRoot("SquadTagsCollection")]
public class SquadTagsCollector {

	[System.Serializable]
	public class SquadTag {
		public string name;
		public int formationId;

		public FUTCardInteractableTagsCollector futCardInteractableTagsCollection;

		public int squadRating;
		public int squadChemistry;

		/// <summary>
		/// -1 means no league and stays -1 when the squad's manager has no league; managerNationId
		/// follows the same rule.
		/// </summary>
		public int managerLeagueId = -1;
		public int managerNationId = -1;

		public bool isSperimental;

		public int id;

		public SquadTag() {}

		/// <summary>
		/// Copies the squad's values into plain fields. Each slot adds one card tag, with a
		/// null-card tag for an empty slot, so the list keeps one entry per slot in slot order.
		/// </summary>
		public SquadTag(Squad squad) {
			name = squad.Name;
			formationId = squad.Formation.Id;

			futCardInteractableTagsCollection = new FUTCardInteractableTagsCollector();
			foreach (SquadSlot squadSlot in squad.SquadSlots) {
				if (squadSlot.futCardExists()) {
					futCardInteractableTagsCollection.list.Add(new FUTCardInteractableTagsCollector.FUTCardInteractableTag(squadSlot.FUTCardInteractable));
				}
				else {
					futCardInteractableTagsCollection.list.Add(new FUTCardInteractableTagsCollector.FUTCardInteractableTag(null));
				}
			}

			squadRating = squad.Rating;
			squadChemistry = squad.TeamChemistry;

			if (squad.Manager.League != null) managerLeagueId = squad.Manager.League.Id;
			if (squad.Manager.Nation != null) managerNationId = squad.Manager.Nation.Id;

			isSperimental = squad.IsSperimental;

			id = squad.Id;
		}
	}



	[XmlArray("SquadTags")]
	[XmlArrayItem("SquadTag")]
	public List<SquadTag> list = new List<SquadTag>();

	/// <summary>
	/// Returns the first tag with this id, or null when none matches.
	/// </summary>
	public SquadTag getItemById(int id) {
		return list.Find((item) => item.id == id);
	}

	public bool itemExistsInList(int id) {
		return list.Exists((item) => item.id == id);
	}
}
