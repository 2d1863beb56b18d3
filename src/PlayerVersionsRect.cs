/*
 * Builds one button per version of the player shown in the card viewer. Start takes the Versions
 * list of the current card's PlayerBio, sorts it by Overall, and instantiates a VersionButton
 * prefab under "LayoutGroup" for each entry, handing each button its FUTCard.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PlayerVersionsRect : MonoBehaviour
{
    public static PlayerVersionsRect current;
    public static GameObject versionButtonPrefab;

    public Transform layoutGroup;
    public static List<FUTCard> versions = new List<FUTCard>(50);
    public Transform[] versionButtons = new Transform[0];

    void Awake()
    {
        current = this;
    }
    void Start()
    {
        layoutGroup = transform.Find("LayoutGroup");

        versions = CardViewerMenu.FUTCardInteractable.FUTCard.PlayerBio.Versions;
        // Comparing y to x sorts highest Overall first, so overalls 85, 91 and 88 end up as 91,
        // 88, 85.
        versions.Sort((x, y) => y.Overall.CompareTo(x.Overall));

        versionButtons = new Transform[versions.Count];
        for (int i = 0; i < versionButtons.Length; i++)
        {
            // The prefab is loaded from Resources on every iteration.
            versionButtons[i] = Instantiate(Resources.Load<GameObject>("Prefabs/CardViewer/VersionButton")).transform;                        
            versionButtons[i].SetParent(layoutGroup);

            versionButtons[i].GetComponent<VersionButtonBehaviour>().FUTCard = versions[i];                              
        }
        

    }
    void Update()
    {
        
    }


}
