using UnityEngine;
using UnityEngine.UI;

public partial class SquadBuildingChallengesGroup
{
    /// <summary>
    /// Shared by every instance and starts at zero; it is never reset in this class.
    /// </summary>
    private static int idCounter = 0;
}
