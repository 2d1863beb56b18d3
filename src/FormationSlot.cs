/*
 * Describes a formation position by role and coordinates, numbered from its own static counter.
 * The owning formation and its links are assigned after construction through setters.
 */
using UnityEngine;

public class FormationSlot
{
    private Formation formation;
    private Role role;
    private Vector2 position;
    private FormationLink[] formationLinks;
    private int index;
    public static int indexCounter = 0;

    public FormationSlot(Role role, Vector2 position)
    {
        this.role = role;
        this.position = position;
        index = indexCounter;
        indexCounter++;
    }

    public Formation Formation { get { return formation; } set { formation = value; } }
    public Role Role { get { return role; } }
    public Vector2 Position { get { return position; } }
    public FormationLink[] FormationLinks { get { return formationLinks; } set { formationLinks = value; } }
    public int Index { get { return index; } }
}
