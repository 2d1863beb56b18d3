/*
 * Defines a named category of challenge groups together with the name of its sprite. The static
 * array fixes six categories. Each group refers to its category by position in this array, so the
 * order of the entries determines which category existing groups belong to.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SquadBuildingChallengesGroupsClass
{
    private string name;
    private string spriteName;

    public SquadBuildingChallengesGroupsClass(string name, string spriteName)
    {
        this.name = name;
        this.spriteName = spriteName;
    }



    public string Name
    {
        get { return name; }
    }

    public Sprite Sprite
    {
        // The sprite is loaded from Resources on every access and is not kept. Resources.Load
        // returns null when no asset has this name.
        get { return Resources.Load<Sprite>("Sprites/SquadBuildingChallenges/SBCGroupsClasses/" + spriteName); }
    }

    public List<SquadBuildingChallengesGroup> SBCGroups
    {
        get
        {
            // The comparison is by reference, so only the instances in the static list ever match.
            return SquadBuildingChallengesGroup.list.FindAll(delegate (SquadBuildingChallengesGroup sbcg) { return sbcg.SBCGroupsClass == this; });
        }
    }


    /// <summary>
    /// Groups store an index into this array, so inserting or reordering entries moves groups to a
    /// different category.
    /// </summary>
    public static SquadBuildingChallengesGroupsClass[] list = new SquadBuildingChallengesGroupsClass[]

    {
        new SquadBuildingChallengesGroupsClass ("Hybrids", "Hybrids"),
        new SquadBuildingChallengesGroupsClass ("CM 18 SBCs", "CM18SBCs"),
        new SquadBuildingChallengesGroupsClass ("Specials", "Specials"),
        new SquadBuildingChallengesGroupsClass ("Leagues", "Leagues"),
        new SquadBuildingChallengesGroupsClass ("Icons", "Icons"),
        new SquadBuildingChallengesGroupsClass ("WC SBCs", "WCSBCs")
    };
}
