using System;
using UnityEngine;

public class Formation
{

    string name;
    int id;
    static int index = 0;

    // Per formation: the role ids of the 11 starters, their pitch positions as x, y pairs, and the
    // linked starters as index pairs. Slots 11-17 are substitutes and 18-22 reserves, with no role.
    public static Formation[] list = new Formation[]{

        new Formation("4-4-2", new int[]{0, 2, 3, 3, 4, 7, 8, 8, 9, 15, 15},
            new float[]{0, -9, 6, -5, 2, -6, -2, -6, -6, -5, 6, 0, 2, -1, -2, -1, -6, 0, 2, 5, -2, 5},
            new int[]{0, 2, 0, 3, 1, 2, 2, 3, 3, 4, 1, 5, 2, 6, 3, 7, 4, 8, 5, 6, 6, 7, 7, 8, 5, 9, 6, 9, 7, 10, 8, 10, 9, 10}),
        new Formation("4-3-3", new int[]{0, 2, 3, 3, 4, 8, 8, 8, 14, 15, 16},
            new float[]{0, -9, 6, -5, 2, -6, -2, -6, -6, -5, 4, -1, 0, -2, -4, -1, 6, 4, 0, 6, -6, 4},
            new int[]{0, 2, 0, 3, 1, 2, 2, 3, 3, 4, 1, 5, 2, 6, 3, 6, 4, 7, 5, 6, 6, 7, 1, 8, 5, 8, 6, 9, 7, 10, 4, 10, 8, 9, 9, 10}),
        new Formation("4-2-3-1", new int[]{0, 2, 3, 3, 4, 6, 6, 7, 10, 9, 15},
            new float[]{0, -9, 6, -5, 2, -6, -2, -6, -6, -5, 2, -2, -2, -2, 6, 2, 0, 2, -6, 2, 0, 6},
            new int[]{0, 2, 0, 3, 1, 2, 2, 3, 3, 4, 2, 5, 3, 6, 5, 6, 1, 7, 5, 7, 5, 8, 6, 8, 6, 9, 4, 9, 7, 10, 8, 10, 9, 10}),
        new Formation("3-5-2", new int[]{0, 3, 3, 3, 7, 6, 10, 6, 9, 15, 15},
            new float[]{0, -9, 4, -6, 0, -7, -4, -6, 7, 0, 2, -2, 0, 2, -2, -2, -7, 0, 2, 5, -2, 5},
            new int[]{0, 1, 0, 2, 0, 3, 1, 2, 2, 3, 1, 4, 1, 5, 3, 7, 3, 8, 4, 5, 5, 6, 5, 7, 6, 7, 7, 8, 4, 9, 6, 9, 6, 10, 8, 10, 9, 10}),
        new Formation("4-5-1", new int[]{0, 2, 3, 3, 4, 7, 8, 10, 8, 9, 15},
            new float[]{0, -9, 6, -5, 2, -6, -2, -6, -6, -5, 6, 0, 2, -1, 0, 2, -2, -1, -6, 0, 0, 6},
            new int[]{0, 2, 0, 3, 1, 2, 2, 3, 3, 4, 1, 5, 2, 6, 3, 8, 4, 9, 5, 6, 6, 7, 6, 8, 7, 8, 8, 9, 5, 10, 7, 10, 9, 10}),
    };

    private FormationSlot[] formationSlots = new FormationSlot[23];
    private FormationLink[] formationLinks;

    private Formation(string name, int[] rolesIds, float[] positions, int[] links)
    {
        this.name = name;
        this.id = index;
        index++;
        FormationSlot.indexCounter = 0;
        for (int i = 0; i < formationSlots.Length; i++)
        {
            formationSlots[i] = i < 11 ? new FormationSlot(Role.list[rolesIds[i]], new Vector2(positions[i * 2], positions[i * 2 + 1])) : new FormationSlot(null, new Vector2());
        }
        formationLinks = new FormationLink[links.Length / 2];
        for (int i = 0; i < formationLinks.Length; i++)
        {
            formationLinks[i] = new FormationLink(formationSlots[links[i * 2]], formationSlots[links[i * 2 + 1]]);
        }
        foreach (FormationSlot formationSlot in formationSlots)
        {
            formationSlot.Formation = this;
            formationSlot.FormationLinks = Array.FindAll(formationLinks, fl => fl.containsFormationSlot(formationSlot));
        }
    }

    public string Name { get => name; }

    public int Id { get => id; }

    public FormationSlot[] FormationSlots { get => formationSlots; }

    public FormationLink[] FormationLinks { get => formationLinks; }

    public static Formation getById(int id)
    {
        return Array.Find(list, formation => formation.id == id);
    }
}
