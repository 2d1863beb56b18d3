using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Manager menu of the squad builder: the manager's league and nation are picked among those of the
/// placed cards, the only ones the manager badges can show. It is added on each open and removed on
/// Done.
/// </summary>
public class ManagerLayoutBehaviour : MonoBehaviour
{
    private List<League> leagues = new List<League>() { null };
    private List<Nation> nations = new List<Nation>() { null };

    public Dropdown LeagueDropdown { get { return transform.Find("LeagueDropdown").GetComponent<Dropdown>(); } }
    public Dropdown NationDropdown { get { return transform.Find("NationDropdown").GetComponent<Dropdown>(); } }
    public Transform DoneButton { get { return transform.Find("DoneButton"); } }

    public void componentConstructor(GameObject managerLabel, Manager manager)
    {
        Squad squad = SquadBuilderBehaviour.Squad;
        foreach (SquadSlot squadSlot in squad.SquadSlots)
        {
            if (squadSlot.futCardExists())
            {
                FUTCard futCard = squadSlot.FUTCardInteractable.FUTCard;
                if (!leagues.Contains(futCard.Club.League)) leagues.Add(futCard.Club.League);
                if (!nations.Contains(futCard.PlayerBio.Nation)) nations.Add(futCard.PlayerBio.Nation);
            }
        }
        // Option 0 is no league (no nation), the -1 id of a manager-less squad.
        LeagueDropdown.ClearOptions();
        LeagueDropdown.AddOptions(leagues.ConvertAll(league => league == null ? "NONE" : league.Name));
        LeagueDropdown.value = Mathf.Max(0, leagues.IndexOf(manager.League));
        NationDropdown.ClearOptions();
        NationDropdown.AddOptions(nations.ConvertAll(nation => nation == null ? "NONE" : nation.Name));
        NationDropdown.value = Mathf.Max(0, nations.IndexOf(manager.Nation));

        DoneButton.GetComponent<Button>().onClick.RemoveAllListeners();
        DoneButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            League league = leagues[LeagueDropdown.value];
            Nation nation = nations[NationDropdown.value];
            squad.Manager = new Manager(squad, string.Empty, league == null ? -1 : league.Id, nation == null ? -1 : nation.Id);
            SquadBuilderBehaviour.current.fullRefresh();
            gameObject.SetActive(false);
            Destroy(this);
        });
    }
}
