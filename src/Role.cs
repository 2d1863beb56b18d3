/*
 * Defines seventeen fixed playing roles and the rules that link them: a chemistry table, groups of
 * roles a card may switch between, name-keyed role lists, attribute labels and a weighted overall
 * rating. Each role's Id is its position in list, and every table is indexed by that Id, so the
 * order of list entries matters. The nested PositionChange groups split the Ids into sets.
 * ChangeableRoles and getBestChangedRole first find the one group holding a role, then choose
 * within it by chemistry against the slot's role and by distance in the group's order.
 * calculateOverall turns a raw stat array, optionally adjusted by a ChemistryStyle, into a
 * weighted score.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Linq;

public class Role
{

    string name;
    int id;
    /// <summary>
    /// Running counter read by the constructor. It is declared before list, so it is already 0 when
    /// list's entries are built, and they get Ids 0 to 16 in array order.
    /// </summary>
    static int index = 0;

    /// <summary>
    /// Rows are indexed by Id, and each row has one entry per role, also by Id. getBestChangedRole
    /// reads row [changeable role][slot role]. Every diagonal entry is 10, and the other entries
    /// are 9, 5 or 2.
    /// </summary>
    public static Role[] list = new Role[]{

        new Role("GK", new int[]{10, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2}),
        new Role("RWB", new int[]{2, 10, 9, 2, 2, 5, 2, 5, 2, 2, 2, 2, 2, 2, 5, 2, 2}),
        new Role("RB", new int[]{2, 9, 10, 5, 5, 2, 2, 5, 2, 2, 2, 2, 2, 2, 2, 2, 2}),
        new Role("CB", new int[]{2, 2, 5, 10, 5, 2, 5, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2}),
        new Role("LB", new int[]{2, 2, 5, 5, 10, 9, 2, 2, 2, 5, 2, 2, 2, 2, 2, 2, 2}),
        new Role("LWB", new int[]{2, 5, 2, 2, 9, 10, 2, 2, 2, 5, 2, 2, 2, 2, 2, 2, 5}),
        new Role("CDM", new int[]{2, 2, 2, 5, 2, 2, 10, 2, 9, 2, 5, 2, 2, 2, 2, 2, 2}),
        new Role("RM", new int[]{2, 5, 5, 2, 2, 2, 2, 10, 5, 5, 2, 5, 2, 2, 9, 2, 2}),
        new Role("CM", new int[]{2, 2, 2, 2, 2, 2, 9, 5, 10, 5, 9, 2, 2, 2, 2, 2, 2}),
        new Role("LM", new int[]{2, 2, 2, 2, 5, 5, 2, 5, 5, 10, 2, 2, 2, 5, 2, 2, 9}),
        new Role("CAM", new int[]{2, 2, 2, 2, 2, 2, 5, 2, 9, 2, 10, 2, 9, 2, 2, 2, 2}),
        new Role("RF", new int[]{2, 2, 2, 2, 2, 2, 2, 5, 2, 2, 2, 10, 5, 5, 9, 5, 2}),
        new Role("CF", new int[]{2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 9, 5, 10, 5, 2, 9, 2}),
        new Role("LF", new int[]{2, 2, 2, 2, 2, 2, 2, 2, 2, 5, 2, 5, 5, 10, 2, 5, 9}),
        new Role("RW", new int[]{2, 5, 2, 2, 2, 2, 2, 9, 2, 2, 2, 9, 2, 2, 10, 2, 5}),
        new Role("ST", new int[]{2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 5, 9, 5, 2, 10, 2}),
        new Role("LW", new int[]{2, 2, 2, 2, 2, 5, 2, 2, 2, 9, 2, 2, 2, 9, 5, 2, 10}),
    };

    /// <summary>
    /// Keys are either multi-role group labels or a single role's Name. The collection initializer
    /// calls Add, so a repeated key would throw while the type initializes. This field must stay
    /// below list, because it reads list's entries.
    /// </summary>
    public static Dictionary<string, List<Role>> rolesLists =
    new Dictionary<string, List<Role>>{
        {"DEFENDERS", new List<Role>(new Role[] { list[1], list[2], list[3], list[4], list[5] })},
        {"MIDFIELDERS", new List<Role>(new Role[] { list[6], list[7], list[8], list[9], list[10] })},
        {"ATTACKERS", new List<Role>(new Role[] { list[11], list[12], list[13], list[14], list[15], list[16] })},
        {"RWB/RB", new List<Role>(new Role[] { list[1], list[2] })},
        {"LWB/LB", new List<Role>(new Role[] { list[4], list[5] })},
        {"CDM/CM", new List<Role>(new Role[] { list[6], list[8] })},        
        {"CDM/CM/CAM", new List<Role>(new Role[] { list[6], list[8], list[10] })},        
        {"CM/CAM/CF", new List<Role>(new Role[] { list[8], list[10], list[12] })},
        {"RM/RW", new List<Role>(new Role[] { list[7], list[14] })},
        {"RM/RW/RF", new List<Role>(new Role[] { list[7], list[14], list[11] })},       
        {"RW/RF", new List<Role>(new Role[] { list[14], list[11] })},
        {"LM/LW", new List<Role>(new Role[] { list[9], list[16] })},
        {"LM/LW/LF", new List<Role>(new Role[] { list[9], list[16], list[13] })},
        {"LW/LF", new List<Role>(new Role[] { list[16], list[13] })},
        {"CAM/CF/ST", new List<Role>(new Role[] { list[10], list[12], list[15] })},
        {"CF/ST", new List<Role>(new Role[] { list[12], list[15] })},        

        {list[0].Name, new List<Role>(new Role[] { list[0] })},
        {list[1].Name, new List<Role>(new Role[] { list[1] })},
        {list[2].Name, new List<Role>(new Role[] { list[2] })},
        {list[3].Name, new List<Role>(new Role[] { list[3] })},
        {list[4].Name, new List<Role>(new Role[] { list[4] })},
        {list[5].Name, new List<Role>(new Role[] { list[5] })},
        {list[6].Name, new List<Role>(new Role[] { list[6] })},
        {list[7].Name, new List<Role>(new Role[] { list[7] })},
        {list[8].Name, new List<Role>(new Role[] { list[8] })},
        {list[9].Name, new List<Role>(new Role[] { list[9] })},
        {list[10].Name, new List<Role>(new Role[] { list[10] })},
        {list[11].Name, new List<Role>(new Role[] { list[11] })},
        {list[12].Name, new List<Role>(new Role[] { list[12] })},
        {list[13].Name, new List<Role>(new Role[] { list[13] })},
        {list[14].Name, new List<Role>(new Role[] { list[14] })},
        {list[15].Name, new List<Role>(new Role[] { list[15] })},
        {list[16].Name, new List<Role>(new Role[] { list[16] })}
    };
    /// <summary>
    /// The 17-slot default is replaced by the constructor's array, so a row's length is whatever
    /// the list entry supplies.
    /// </summary>
    private int[] rolesMaxChemistry = new int[17];

    /// <summary>
    /// Private, so the only instances are the entries in list. This is why callers can compare
    /// roles by reference.
    /// </summary>
    private Role(string name, int[] rolesMaxChemistry)
    {
        this.name = name;
        this.id = index;
        this.rolesMaxChemistry = rolesMaxChemistry;
        index++;
    }

    public string Name{ get => name; }

    public int[] RolesMaxChemistry{ get => rolesMaxChemistry;}

    public int Id { get => id; }

    /// <summary>
    /// Returns a new array on each call. It holds every role in the same PositionChange group as
    /// this one, itself included, in the group's order. The groups cover Ids 0 to 16 exactly once,
    /// so the lookup finds a group for any role from list.
    /// </summary>
    public Role[] ChangeableRoles
    {
        get
        {
            PositionChange pc = PositionChange.getPositionChangeByRole(this);
            Role[] roles = new Role[pc.changeableRolesIds.Length];
            for (int i = 0; i < roles.Length; i++)
            {
                roles[i] = Role.list[pc.changeableRolesIds[i]];
            }
            return roles;
        }
    }

    /// <summary>
    /// Goalkeepers (Id 0) get the goalkeeping labels, and every other role shares the outfield set.
    /// The order matches AttributesShortNames, and a new array is made on each call.
    /// </summary>
    public string[] AttributesFullNames
    {
        get
        {
            if (Id == 0)
            {
                return new string[]{
                    "Diving",
                    "Handling",
                    "Kicking",
                    "Reflexes",
                    "Speed",
                    "Positioning"
                };
            }
            else
            {
                return new string[]{
                    "Pace",
                    "Shooting",
                    "Passing",
                    "Dribbling",
                    "Defence",
                    "Physical"
                };
            }
        }
    }

    /// <summary>
    /// Same split on Id 0 as AttributesFullNames, with entries in the same order so the two arrays
    /// can be read by the same index.
    /// </summary>
    public string[] AttributesShortNames
    {
        get
        {
            if (Id == 0)
            {
                return new string[]{
                    "DIV",
                    "HAN",
                    "KIC",
                    "REF",
                    "SPE",
                    "POS"
                };
            }
            else
            {
                return new string[]{
                    "PAC",
                    "SHO",
                    "PAS",
                    "DRI",
                    "DEF",
                    "PHY"
                };
            }
        }
    }

    /// <summary>
    /// Groups of role Ids a card may switch between. The order of changeableRolesIds also serves as
    /// a distance when several roles tie on chemistry.
    /// </summary>
    class PositionChange
    {
        public int[] changeableRolesIds;

        /// <summary>
        /// new int[1] is a one-element array holding 0, so the first group is GK alone. Every Id
        /// from 0 to 16 appears in exactly one group, and both lookups rely on this to find a
        /// single match.
        /// </summary>
        public static PositionChange[] list = new PositionChange[]{
        new PositionChange(new int[1]),//GK
        new PositionChange(new int[]{3}),//CB
        new PositionChange(new int[]{2,1}),//RWB/RB
        new PositionChange(new int[]{4,5}),//LWB/LB
        new PositionChange(new int[]{6,8,10,12,15}),//CDM/CM/CAM/CF/ST
        new PositionChange(new int[]{7,14,11}),//RM/RW/RF
        new PositionChange(new int[]{9,16,13}),//LM/LW/LF
        };
        public PositionChange(int[] changeableRoles)
        {
            this.changeableRolesIds = changeableRoles;
        }

        /// <summary>
        /// Returns the first group whose Ids contain role.id, or null if none does.
        /// </summary>
        public static PositionChange getPositionChangeByRole(Role role)
        {
            return Array.Find(list, pc => pc.changeableRolesIds.Contains(role.id));
        }

        /// <summary>
        /// Keeps the group members whose chemistry row scores highest at actualRole's column. Among
        /// those, it returns the one whose position in changeableRolesIds is nearest cardRole's
        /// position, taking the earliest on a tie. Example: a CDM card in an RF slot scores CDM 2,
        /// CM 2, CAM 2, CF 5, ST 5. CF at position 3 is nearer CDM's position 0 than ST at 4, so CF
        /// is returned.
        /// </summary>
        public Role getBestChangedRole(Role cardRole, Role actualRole)
        {
            // The maximum is recomputed inside the predicate for each member. The filtered array
            // is never empty, because the maximum comes from these same members.
            int[] maxChemRoleIds = Array.FindAll(changeableRolesIds, (chemRoleId) => Role.list[chemRoleId].RolesMaxChemistry[actualRole.id] == changeableRolesIds.Max(x=>Role.list[x].RolesMaxChemistry[actualRole.id]));
            int bestChemRoleId = Array.Find(maxChemRoleIds, (chemRoleId) =>
                    Mathf.Abs(Array.FindIndex(changeableRolesIds, r => r == cardRole.id) - Array.FindIndex(changeableRolesIds, r => r == chemRoleId))
                ==  maxChemRoleIds.Min(x=>Mathf.Abs(Array.FindIndex(changeableRolesIds, r => r == cardRole.id) - Array.FindIndex(changeableRolesIds, r => r == x)))
            );
            return Role.list[bestChemRoleId];
        }
    }

    /// <summary>
    /// Delegates to this role's own group and passes itself as cardRole, so the result is always a
    /// member of that group.
    /// </summary>
    public Role getBestChangedRole(Role actualRole)
    {        
        return getPositionChange().getBestChangedRole(this, actualRole);
    }

     /// <summary>
     /// Each branch is a weighted sum of chosen stat indices whose weights add up to 100, so
     /// multiplying by 0.01 gives a weighted average on the stats' scale. For example, if all the
     /// stats used are 80, the result is 80. The GK branch reads indices 29 to 33, so stats needs
     /// at least 34 entries for it. An Id with no case returns 0.
     /// </summary>
     public float calculateOverall(int[] stats)
    {
        float overall = 0;
        switch (id)
        {
            case 0: //GK
                overall = (stats[29] * 24 + stats[30] * 23 + stats[31] * 6 + stats[32] * 23 + stats[33] * 24) * 0.01f;
                break;
            // Left and right counterparts share one formula here and below, and RF, CF and LF
            // share one as well.
            case 1: //RWB
            case 5: //LWB
                overall = (stats[0] * 4 + stats[1] * 6 + stats[9] * 12 + stats[11] * 10 + stats[16] * 8 + stats[17] * 8 + stats[18] * 4 + stats[20] * 12 + stats[22] * 7 + stats[23] * 8 + stats[24] * 11 + stats[26] * 10) * 0.01f;
                break;
            case 2: //RB
            case 4: //LB
                overall = (stats[0] * 5 + stats[1] * 7 + stats[9] * 9 + stats[11] * 7 + stats[16] * 8 + stats[17] * 7 + stats[20] * 12 + stats[21] * 4 + stats[22] * 8 + stats[23] * 11 + stats[24] * 14 + stats[26] * 8) * 0.01f;
                break;
            case 3: //CB
                overall = (stats[1] * 2 + stats[11] * 5 + stats[16] * 5 + stats[17] * 4 + stats[20] * 13 + stats[21] * 10 + stats[22] * 14 + stats[23] * 17 + stats[24] * 10 + stats[25] * 3 + stats[27] * 10 + stats[28] * 7) * 0.01f;
                break;
            case 6: //CDM
                overall = (stats[8] * 4 + stats[11] * 14 + stats[12] * 10 + stats[16] * 7 + stats[17] * 10 + stats[20] * 14 + stats[22] * 9 + stats[23] * 12 + stats[24] * 5 + stats[26] * 6 + stats[27] * 4 + stats[28] * 5) * 0.01f;
                break;
            case 7: //RM
            case 9: //LM
                overall = (stats[0] * 7 + stats[1] * 6 + stats[2] * 8 + stats[3] * 6 + stats[8] * 7 + stats[9] * 10 + stats[11] * 11 + stats[12] * 5 + stats[16] * 7 + stats[17] * 13 + stats[18] * 15 + stats[26] * 5) * 0.01f;
                break;
            case 8: //CM
                overall = (stats[2] * 6 + stats[3] * 2 + stats[5] * 4 + stats[8] * 13 + stats[11] * 17 + stats[12] * 13 + stats[16] * 8 + stats[17] * 14 + stats[18] * 7 + stats[20] * 5 + stats[23] * 5 + stats[26] * 6) * 0.01f;
                break;
            case 10: //CAM
                overall = (stats[0] * 4 + stats[1] * 3 + stats[2] * 9 + stats[3] * 7 + stats[5] * 5 + stats[8] * 14 + stats[11] * 16 + stats[12] * 4 + stats[14] * 3 + stats[16] * 7 + stats[17] * 15 + stats[18] * 13) * 0.01f;
                break;            
            case 11: //RF
            case 12: //CF
            case 13: //LF
                overall = (stats[0] * 5 + stats[1] * 5 + stats[2] * 13 + stats[3] * 11 + stats[4] * 5 + stats[5] * 4 + stats[8] * 8 + stats[11] * 9 + stats[16] * 9 + stats[17] * 15 + stats[18] * 14 + stats[21] * 2) * 0.01f;
                break;
            case 14: //RW
            case 16: //LW
                overall = (stats[0] * 7 + stats[1] * 6 + stats[2] * 9 + stats[3] * 10 + stats[5] * 4 + stats[8] * 6 + stats[9] * 9 + stats[11] * 9 + stats[14] * 3 + stats[16] * 7 + stats[17] * 14 + stats[18] * 16) * 0.01f;
                break;
            case 15: //ST
                overall = (stats[0] * 4 + stats[1] * 5 + stats[2] * 13 + stats[3] * 18 + stats[4] * 10 + stats[5] * 3 + stats[6] * 2 + stats[11] * 5 + stats[16] * 8 + stats[17] * 10 + stats[18] * 7 + stats[21] * 10 + stats[27] * 5) * 0.01f;
                break;
        }
        return overall;
    }

    /// <summary>
    /// A null chemistryStyle scores the raw stats. Otherwise the style's adjusted array for
    /// chemistryValue is scored with the same weights.
    /// </summary>
    public float calculateOverall(int[] stats, ChemistryStyle chemistryStyle, float chemistryValue)
    {        
        int[] newStats;
        if (chemistryStyle == null)
        {
            newStats = stats;
        }
        else         
        {
            newStats = chemistryStyle.calculateNewStats(stats, chemistryValue);
        }
        return calculateOverall(newStats);     
    }


    /// <summary>
    /// Copies the values of ParametricSearcher.rolesLists in enumeration order and returns the one
    /// at a fixed index chosen per Id. The indices below therefore depend on that dictionary's
    /// entries and their order.
    /// </summary>
    public List<Role> getBestRoleGroup()
    {
        int group = -1;
        List<List<Role>> roleGroups = new List<List<Role>>();
        foreach(KeyValuePair<string, List<Role>> rolesGroup in ParametricSearcher.rolesLists)
        {
            roleGroups.Add(rolesGroup.Value);
        }
        // RWB and RB map to one index, as do LB and LWB. An Id outside 0 to 16 leaves group at -1,
        // and the list indexer then throws ArgumentOutOfRangeException.
        switch (id)
        {
            case 0:
                group = 16;
                break;
            case 1:
            case 2:
                group = 3;
                break;
            case 3:
                group = 19;
                break;
            case 4:
            case 5:
                group = 4;
                break;
            case 6:
                group = 5;
                break;
            case 7:
                group = 8;
                break;
            case 8:
                group = 6;
                break;
            case 9:
                group = 11;
                break;
            case 10:
                group = 7;
                break;
            case 11:
                group = 10;
                break;
            case 12:
                group = 14;
                break;
            case 13:
                group = 13;
                break;
            case 14:
                group = 9;
                break;
            case 15:
                group = 15;
                break;
            case 16:
                group = 12;
                break;
        }
        return roleGroups[group];
    }

    /// <summary>
    /// Same search as getPositionChangeByRole, but by index. If no group held the Id, FindIndex
    /// would return -1 and the array access would throw.
    /// </summary>
    private PositionChange getPositionChange()
    {
        return PositionChange.list[Array.FindIndex(PositionChange.list, pc => Array.FindAll(pc.changeableRolesIds, chemRoleId => chemRoleId == id).Length > 0)];
    }

    /// <summary>
    /// Exact, case-sensitive match against Name. Returns null when nothing matches.
    /// </summary>
    public static Role getRoleByString(string roleName)
    {
        return Array.Find(list, role => role.name == roleName);
    }
}
