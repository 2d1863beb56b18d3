using System.Xml.Serialization;

/// <summary>
/// A squad's manager, given by a league and a nation; -1 stands for none.
/// </summary>
public class Manager
{
    string name;
    int leagueId;
    int nationId;

    public Manager(Squad squad, string name, int leagueId, int nationId)
    {
        this.name = name;
        this.leagueId = leagueId;
        this.nationId = nationId;
    }

    public Manager(Squad squad, Tag tag) : this(squad, tag.name, tag.leagueId, tag.nationId) { }

    public League League { get { return leagueId == -1 ? null : League.getById(leagueId); } }
    public Nation Nation { get { return nationId == -1 ? null : Nation.getById(nationId); } }

    public bool isNull()
    {
        return leagueId == -1 && nationId == -1;
    }

    // Nested Tag classes of the save need their own XML type name.
    [XmlType("ManagerTag")]
    public class Tag
    {
        public string name;
        public int leagueId = -1;
        public int nationId = -1;

        public Tag() {}

        public Tag(Manager manager)
        {
            name = manager.name;
            leagueId = manager.leagueId;
            nationId = manager.nationId;
        }
    }
}
