/*
 * Builds one entry of the SBC menu list, showing either a single challenge or a group of
 * challenges. Assigning SBC or SBCGroup clears the other and rebuilds the entry, so build picks
 * its branch by whether SBC is set. Clicking a single-challenge entry loads the SBCBuilder scene
 * for it unless it has been completed. Clicking a group entry hands the group to the owning layout
 * and moves the menu layout back to its origin.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class SBCElementBehaviour : MonoBehaviour
{
    /// <summary>
    /// Used only by group entries, whose click passes the group to this layout, so it must be set
    /// before such an entry can be clicked.
    /// </summary>
    private SBCMenuVerticalLayoutBehaviour layoutBehaviour;
    private SquadBuildingChallengesGroup sbcGroup;
    private SquadBuildingChallenge sbc;

    public SBCMenuVerticalLayoutBehaviour LayoutBehaviour
    {
        get
        {
            return layoutBehaviour;
        }
        set
        {
            layoutBehaviour = value;
        }
    }
    public SquadBuildingChallengesGroup SBCGroup
    {
        get
        {
            return sbcGroup;
        }
        set
        {
            sbcGroup = value;
            // Clears the single challenge so build takes the group branch.
            sbc = null;
            build();
        }
    }
    public SquadBuildingChallenge SBC
    {
        get
        {
            return sbc;
        }
        set
        {
            sbc = value;
            // Clears the group so build takes the single-challenge branch.
            sbcGroup = null;
            build();
        }
    }

    public Transform SBCImage
    {
        get
        {
            return transform.Find("SBCImage");
        }
    }
    public Transform CompletedText
    {
        get
        {
            return SBCImage.Find("CompletedText");
        }
    }
    public Transform TextsLayout
    {
        get
        {
            return transform.Find("TextsLayout");
        }
    }
    public Transform SBCName
    {
        get
        {
            return TextsLayout.Find("SBCName");
        }
    }
    public Transform Description
    {
        get
        {
            return TextsLayout.Find("Description");
        }
    }
    public Transform ItemsReward
    {
        get
        {
            return TextsLayout.Find("ItemsReward");
        }
    }
    public Transform ItemsRewardText
    {
        get
        {
            return ItemsReward.Find("Text");
        }
    }
    public Transform ItemsRewardImage
    {
        get
        {
            return ItemsReward.Find("Image");
        }
    }
    public Transform CreditsReward
    {
        get
        {
            return TextsLayout.Find("CreditsReward");
        }
    }
    public Transform CreditsRewardText
    {
        get
        {
            return CreditsReward.Find("Text");
        }
    }
    public Transform CreditsRewardImage
    {
        get
        {
            return CreditsReward.Find("Image");
        }
    }

    void Start()
    {
        
    }
    void Update()
    {
        
    }

    /// <summary>
    /// Adds a click listener each time it runs without removing earlier ones, so every assignment
    /// of SBC or SBCGroup adds another handler.
    /// </summary>
    private void build()
    {
        if (SBC != null)
        {
            StartCoroutine(SBC.setImageToImageComponent(SBCImage.GetComponent<Image>()));

            CompletedText.GetComponent<Text>().color = new Color(0, 1, 0);
            // Repeatable challenges never show COMPLETED, however often they have been done.
            if (SBC.Completions > 0 && !SBC.IsRepeatable)
            {
                CompletedText.GetComponent<Text>().text = "COMPLETED";
            }
            else
            {
                CompletedText.GetComponent<Text>().text = string.Empty;
            }
            SBCName.GetComponent<Text>().text = SBC.Name;
            Description.GetComponent<Text>().text = SBC.Description;
            ItemsRewardText.GetComponent<Text>().text = "x" + SBC.PacksReward.Count.ToString();

            // Only the first reward pack supplies the sprite, so PacksReward needs at least one
            // entry.
            ItemsRewardImage.GetComponent<Image>().sprite = SBC.PacksReward[0].ContentSprite;
            Vector2 ircSizeDelta = ItemsRewardImage.GetComponent<RectTransform>().sizeDelta;
            Vector2 ircSizeDeltaMultiplier = SBC.PacksReward[0].ContentSpriteSizeMultiplier;
            // Scales the current size by the pack's multiplier, so 80 x 80 times (1, 1.25) gives
            // 80 x 100; a second build on the same entry scales the already scaled size again.
            ItemsRewardImage.GetComponent<RectTransform>().sizeDelta = new Vector2(ircSizeDelta.x * ircSizeDeltaMultiplier.x,
                                                                                   ircSizeDelta.y * ircSizeDeltaMultiplier.y);

            CreditsRewardText.GetComponent<Text>().text = SBC.CreditsReward.toCorrectedThousands();
            GetComponent<Button>().onClick.AddListener
            (
                delegate
                {
                    // A finished challenge is not opened again; the listener stays attached but
                    // does nothing.
                    if (!SBC.HasBeenCompleted)
                    {
                        //Using LoadScene() instead of LoadSceneAsync() because, for some reason,
                        //the "Backflip"s in its animations are not being played if we
                        //use LoadSceneAsync() in this case.
                        SceneManager.LoadScene("SBCBuilder");
                        // LoadScene loads the new scene in the next frame, so setting the static
                        // challenge after the call still happens before the builder scene starts.
                        SBCBuilderBehaviour.sbc = SBC;
                    }
                }
            );
        }
        else
        {
            StartCoroutine(SBCGroup.setImageToImageComponent(SBCImage.GetComponent<Image>()));

            var sbcs = SBCGroup.SquadBuildingChallenges;

            int completionsCounter = 0;
            // This loop variable hides the sbc field; only non-repeatable challenges done at least
            // once are counted.
            foreach (var sbc in sbcs)
            {
                if (sbc.Completions > 0 && !sbc.IsRepeatable)
                {
                    completionsCounter++;
                }
            }

            // An empty group counts 0 of 0 and shows GROUP COMPLETED, while a group holding any
            // repeatable challenge can never reach this branch, because that challenge is never
            // counted.
            if (completionsCounter == sbcs.Count)
            {
                CompletedText.GetComponent<Text>().color = new Color(0, 1, 0);
                CompletedText.GetComponent<Text>().text = "GROUP COMPLETED";
            }
            else
            {
                // With 2 of 5 finished this shows "2/5 COMPLETED"; the colour is not set on this
                // branch.
                CompletedText.GetComponent<Text>().text = completionsCounter.ToString() + "/" + sbcs.Count.ToString() + " COMPLETED";
            }
            SBCName.GetComponent<Text>().text = SBCGroup.Name;
            Description.GetComponent<Text>().text = SBCGroup.Description;
            ItemsRewardText.GetComponent<Text>().text = "x" + SBCGroup.PacksReward.Count.ToString();

            ItemsRewardImage.GetComponent<Image>().sprite = SBCGroup.PacksReward[0].ContentSprite;
            Vector2 ircSizeDelta = ItemsRewardImage.GetComponent<RectTransform>().sizeDelta;
            Vector2 ircSizeDeltaMultiplier = SBCGroup.PacksReward[0].ContentSpriteSizeMultiplier;
            ItemsRewardImage.GetComponent<RectTransform>().sizeDelta = new Vector2(ircSizeDelta.x * ircSizeDeltaMultiplier.x,
                                                                                   ircSizeDelta.y * ircSizeDeltaMultiplier.y);

            CreditsRewardText.GetComponent<Text>().text = SBCGroup.CreditsReward.toCorrectedThousands();
            GetComponent<Button>().onClick.AddListener
            (
                delegate
                {
                    LayoutBehaviour.SBCGroup = SBCGroup;
                    // Moves the menu's layout back to its origin after the group has been handed
                    // over.
                    SBCMenuBehaviour.current.SBCMenuVerticalLayoutBehaviour.Layout.localPosition = new Vector3(0, 0, 0);
                }
            );
        }
    }
}
