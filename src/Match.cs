/// <summary>
/// A two-team match: holds both MatchTeam slots and the ended flag, and finds the slot whose team
/// belongs to a given club.
/// </summary>
public class Match
{
    public enum Results
    {
        Won,
        Lost
    }

    protected MatchTeam[] matchTeams = new MatchTeam[2];
    protected bool isMatchEnded;

    public MatchTeam[] MatchTeams { get { return matchTeams; } }
    public bool IsMatchEnded { get { return isMatchEnded; } }

    public MatchTeam getMatchTeamByClub(Club club)
    {
        return System.Array.Find(matchTeams, mt => mt.Team.Club == club);
    }
}
