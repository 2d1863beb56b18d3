/*
 * Writes the SBC group packs once when started, prints a notice, then deactivates itself.
 */
using UnityEngine;

public class SBCGroupsSaverBehaviour : MonoBehaviour
{
    void Start()
    {
        SquadBuildingChallengesGroup.saveSBCGroupPacks();

        print("Done!");
        gameObject.SetActive(false);
    }
    void Update()
    {
        
    }
}
