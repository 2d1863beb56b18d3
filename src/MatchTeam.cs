public class MatchTeam
{
    [System.Serializable]
    public class Tag
    {
        public int id;
        public int goals;
        public Team.Tag teamTag;

        public Tag() { }

        public Tag(MatchTeam matchTeam)
        {
            id = matchTeam.id;
            goals = matchTeam.goals;
            teamTag = new Team.Tag(matchTeam.team);
        }
    }

    public int goals;
    public int id;
    Match match;
    Team team;

    public MatchTeam(Match match, Team team, int id)
    {
        this.match = match;
        this.team = team;
        this.id = id;
    }

    /// <summary>
    /// Rebuilds the team from the tag unless the live team is given.
    /// </summary>
    public MatchTeam(Match match, Tag tag, Team team = null) : this(match, team ?? new Team(tag.teamTag), tag.id)
    {
        goals = tag.goals;
    }

    public Team Team { get { return team; } }

    /// <summary>
    /// Null while the goals are level, which is the case only before the match is played.
    /// </summary>
    public Match.Results? Result
    {
        get
        {
            int otherGoals = System.Array.Find(match.MatchTeams, mt => mt != this).goals;
            if (goals == otherGoals)
                return null;
            return goals > otherGoals ? Match.Results.Won : Match.Results.Lost;
        }
    }
}
