using UnityEngine;

public class ChemistryStyle
{

    string name;
    int id;
    bool isForGoalkeeper;
    static int index = 0;

    // Boost group of each of the 34 stats: 0 pace, 1 shooting, 2 passing, 3 dribbling,
    // 4 defending, 5 physical, 6-10 diving, handling, kicking, positioning, reflexes.
    static int[] statsGroups = new int[]{0, 0, 1, 1, 1, 1, 1, 1, 2, 2, 2, 2, 2, 2, 3, 3, 3, 3, 3, 3, 4, 4, 4, 4, 4, 5, 5, 5, 5, 6, 7, 8, 9, 10};

    public static ChemistryStyle[] list = new ChemistryStyle[]{

        new ChemistryStyle("BASIC", false, new int[]{3, 2, 2, 2, 2, 2, 0, 0, 0, 0, 0}),
        new ChemistryStyle("STRIKER", false, new int[]{0, 6, 0, 3, 0, 2, 0, 0, 0, 0, 0}),
        new ChemistryStyle("POACHER", false, new int[]{4, 6, 0, 0, 0, 0, 0, 0, 0, 0, 0}),
        new ChemistryStyle("TARGET MAN", false, new int[]{0, 4, 0, 0, 0, 6, 0, 0, 0, 0, 0}),
        new ChemistryStyle("WINGER", false, new int[]{6, 0, 3, 3, 0, 0, 0, 0, 0, 0, 0}),
        new ChemistryStyle("DRIBBLER", false, new int[]{3, 0, 0, 6, 0, 0, 0, 0, 0, 0, 0}),
        new ChemistryStyle("PLAYMAKER", false, new int[]{0, 0, 6, 3, 0, 0, 0, 0, 0, 0, 0}),
        new ChemistryStyle("CREATOR", false, new int[]{0, 3, 4, 4, 0, 0, 0, 0, 0, 0, 0}),
        new ChemistryStyle("BOX TO BOX", false, new int[]{0, 0, 3, 0, 3, 4, 0, 0, 0, 0, 0}),
        new ChemistryStyle("STOPPER", false, new int[]{0, 0, 0, 0, 6, 3, 0, 0, 0, 0, 0}),
        new ChemistryStyle("SWEEPER", false, new int[]{4, 0, 0, 0, 5, 0, 0, 0, 0, 0, 0}),
        new ChemistryStyle("FULL BACK", false, new int[]{4, 0, 3, 0, 4, 0, 0, 0, 0, 0, 0}),
        new ChemistryStyle("KEEPER", true, new int[]{2, 0, 0, 0, 0, 0, 2, 2, 2, 2, 2}),
        new ChemistryStyle("SHOT STOPPER", true, new int[]{0, 0, 0, 0, 0, 0, 4, 0, 0, 0, 6}),
        new ChemistryStyle("SAFE HANDS", true, new int[]{0, 0, 0, 0, 0, 0, 0, 6, 0, 4, 0}),
        new ChemistryStyle("SWEEPER KEEPER", true, new int[]{4, 0, 0, 0, 0, 0, 0, 0, 4, 3, 0}),
    };

    private int[] groupsBoosts;

    private ChemistryStyle(string name, bool isForGoalkeeper, int[] groupsBoosts)
    {
        this.name = name;
        this.id = index;
        this.isForGoalkeeper = isForGoalkeeper;
        this.groupsBoosts = groupsBoosts;
        index++;
    }

    public string Name { get => name; }

    public int Id { get => id; }

    public bool IsForGoalkeeper { get => isForGoalkeeper; }

    public Sprite Sprite { get => Resources.Load<Sprite>("Sprites/ChemistryStyles/" + id); }

    // Each stat gains its group's boost scaled by the chemistry value (0-1), up to 99.
    public int[] calculateNewStats(int[] stats, float chemistryValue)
    {
        int[] newStats = new int[stats.Length];
        for (int i = 0; i < stats.Length; i++)
        {
            newStats[i] = Mathf.Min(99, stats[i] + Mathf.RoundToInt(groupsBoosts[statsGroups[i]] * chemistryValue));
        }
        return newStats;
    }

    // 1 at team chemistry 100 and player chemistry 10, 0 when either is 0.
    public static float chemistriesToChemistryValue(int teamChemistry, int playerChemistry)
    {
        return teamChemistry / 100f * playerChemistry / 10f;
    }
}
