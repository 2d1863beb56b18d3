/*
 * Plays the completion screen for the challenge held in SBCBuilderBehaviour.sbc.
 * startSubmittionAnimation first records the completion, rewards and consumed cards in the saved
 * data and writes the encrypted save. Only then does it activate this object, which lets Start
 * fill in the name, image and reward labels. Update then runs a frame-counted, three-phase fade
 * sequence that ends by showing the continue button and disabling the component. That button sends
 * the player back to the SBC menu, with the challenge passed along in
 * SBCMenuBehaviour.returningFrom.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class SBCBuilderMessageBackgroundBehaviour : MonoBehaviour
{
    /// <summary>
    /// Grows by 0.1 per frame and is reset to 0 at each phase change, so phase thresholds count
    /// frames, not seconds: a threshold of 2 is about 20 frames.
    /// </summary>
    private float animationCounter = 0;
    /// <summary>
    /// 0 waits for the completed label, 1 blinks it, and 2 blinks the rewards; there is no case 3
    /// because phase 2 ends by disabling the component.
    /// </summary>
    private int animationPhase = 0;

    /// <summary>
    /// Each of these accessors runs Find on every call, so the child names must match the hierarchy
    /// exactly; Find returns null for a missing child.
    /// </summary>
    public Transform MessageBox
    {
        get
        {
            return transform.Find("MessageBox");
        }
    }
    public Transform SBCImage
    {
        get
        {
            return MessageBox.Find("SBCImage");
        }
    }
    public Transform NameText
    {
        get
        {
            return MessageBox.Find("NameText");
        }
    }
    public Transform CompletedText
    {
        get
        {
            return MessageBox.Find("CompletedText");
        }
    }
    public Transform ContinueButton
    {
        get
        {
            return MessageBox.Find("ContinueButton");
        }
    }
    public Transform ItemsReward
    {
        get
        {
            return MessageBox.Find("ItemsReward");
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
            return MessageBox.Find("CreditsReward");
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

    private void Start()
    {
        SquadBuildingChallenge sbc = SBCBuilderBehaviour.sbc;
        StartCoroutine(sbc.setImageToImageComponent(SBCImage.GetComponent<Image>()));
        NameText.GetComponent<Text>().text = sbc.Name.ToUpper();
        ItemsRewardText.GetComponent<Text>().text = sbc.PacksReward.Count.ToString();
        // Only the first reward pack's sprite is shown, so PacksReward must hold at least one pack
        // or the list indexer throws.
        ItemsRewardImage.GetComponent<Image>().sprite = sbc.PacksReward[0].ContentSprite;
        Vector2 ircSizeDelta = ItemsRewardImage.GetComponent<RectTransform>().sizeDelta;
        Vector2 ircSizeDeltaMultiplier = sbc.PacksReward[0].ContentSpriteSizeMultiplier;
        // Scales the prefab size component by component; a 100 x 100 image with a multiplier of
        // (1.5, 1) becomes 150 x 100, and because Start runs once the scale is not compounded.
        ItemsRewardImage.GetComponent<RectTransform>().sizeDelta = new Vector2(ircSizeDelta.x * ircSizeDeltaMultiplier.x,
                                                                               ircSizeDelta.y * ircSizeDeltaMultiplier.y);
        CreditsRewardText.GetComponent<Text>().text = sbc.CreditsReward.ToString();
        ContinueButton.GetComponent<Button>().onClick.AddListener
        (
            delegate
            {
                // Clearing the listeners and disabling the button first keeps a second click from
                // loading the scene again while the load is pending.
                ContinueButton.GetComponent<Button>().onClick.RemoveAllListeners();
                ContinueButton.GetComponent<Button>().interactable = false;
                // Set before LoadScene so the menu scene can read which challenge was just
                // completed.
                SBCMenuBehaviour.returningFrom = sbc;
                SceneManager.LoadScene("SBCMenu"); //Returning to the SBCMenu
            }
        );
    }
    private void Update()
    {
        // Per-frame alpha change; about 40 steps of 0.025 take an alpha from 0 to 1.
        float alphaStep = 0.025f;
        switch (animationPhase)
        {
            //1st Phase: CompletedText apprears
            case 0:
                if (animationCounter >= 2)
                {
                    CompletedText.gameObject.SetActive(true);
                    // Drops alpha by a full 1, so an opaque label starts invisible before it fades
                    // in.
                    CompletedText.GetComponent<Text>().color -= new Color(0, 0, 0, 1);
                    jumpToNextAnimationPhase();
                }
            break;
            //2nd Phase: CompletedText's blinking
            case 1:
                // Counter 0 to 4 fades in, 4 to 6 holds, 6 to 10 fades back out over about 40
                // steps, and past 10 the rewards take over.
                if (animationCounter <= 5)
                {
                    if (animationCounter <= 4)
                    {
                        CompletedText.GetComponent<Text>().color += new Color(0, 0, 0, alphaStep);
                    }
                }
                else if (animationCounter <= 10)
                {
                    if (animationCounter >= 6)
                    {
                        CompletedText.GetComponent<Text>().color -= new Color(0, 0, 0, alphaStep);
                    }
                }
                else
                {
                    CompletedText.gameObject.SetActive(false);
                    
                    ItemsReward.gameObject.SetActive(true);
                    // The rewards are made transparent as they are activated so that phase 2 can
                    // fade them in from zero.
                    ItemsRewardText.GetComponent<Text>().color -= new Color(0, 0, 0, 1);
                    ItemsRewardImage.GetComponent<Image>().color -= new Color(0, 0, 0, 1);
                    
                    CreditsReward.gameObject.SetActive(true);
                    CreditsRewardText.GetComponent<Text>().color -= new Color(0, 0, 0, 1);
                    CreditsRewardImage.GetComponent<Image>().color -= new Color(0, 0, 0, 1);
                    
                    jumpToNextAnimationPhase();
                }
            break;
            case 2:
                if (animationCounter <= 5)
                {
                    if (animationCounter <= 4)
                    {
                        ItemsRewardText.GetComponent<Text>().color += new Color(0, 0, 0, alphaStep);
                        ItemsRewardImage.GetComponent<Image>().color += new Color(0, 0, 0, alphaStep);

                        CreditsRewardText.GetComponent<Text>().color += new Color(0, 0, 0, alphaStep);
                        CreditsRewardImage.GetComponent<Image>().color += new Color(0, 0, 0, alphaStep);
                    }
                }
                else if (animationCounter <= 10)
                {
                    if (animationCounter >= 6)
                    {
                        ItemsRewardText.GetComponent<Text>().color -= new Color(0, 0, 0, alphaStep);
                        ItemsRewardImage.GetComponent<Image>().color -= new Color(0, 0, 0, alphaStep);

                        CreditsRewardText.GetComponent<Text>().color -= new Color(0, 0, 0, alphaStep);
                        CreditsRewardImage.GetComponent<Image>().color -= new Color(0, 0, 0, alphaStep);
                    }
                }
                else if (animationCounter >= 12)
                {
                    // Between counter 10 and 12 nothing changes, which leaves a short pause; from
                    // 12 on the rewards are hidden, the continue button appears, and disabling the
                    // component stops further Update calls.
                    ItemsReward.gameObject.SetActive(false);
                    CreditsReward.gameObject.SetActive(false);
                    ContinueButton.gameObject.SetActive(true);
                    enabled = false;
                }
            break;
        }
        // Incremented after the switch, so on the frame that changes phase the counter ends at 0.1
        // for the next phase.
        animationCounter += 0.1f;
    }

    /// <summary>
    /// The data changes and the save happen here, and SetActive(true) at the end starts the
    /// animation; calling it twice counts the completion and grants the rewards twice.
    /// </summary>
    public void startSubmittionAnimation()
    {
        SquadBuildingChallenge sbc = SBCBuilderBehaviour.sbc;
        sbc.Completions++;

        var mySbcs = Initializer.savedData.mySbcsCollection.list;
        // Upserts the challenge's tag by id: an existing entry is replaced with a fresh SBCTag,
        // otherwise one is appended, so the list keeps one tag per id.
        if (mySbcs.Exists(sbct => sbct.id == sbc.Id))
        {
            mySbcs[mySbcs.FindIndex(sbct => sbct.id == sbc.Id)] = new SBCTagsCollector.SBCTag(sbc);
        }
        else
        {
            mySbcs.Add(new SBCTagsCollector.SBCTag(sbc));
        }

        MenuBehaviour.Coins += sbc.CreditsReward;

        foreach (Pack pack in sbc.PacksReward)
        {
            // Each reward pack appends its id, so two rewards of the same pack add that id twice.
            Initializer.savedData.myPackIds.Add(pack.Id);
        }

        var duplicateFutCardsIds = Initializer.savedData.duplicateFutCardsIds;
        // Walks exactly the first 11 squad slots, so SquadSlots must have at least that many.
        for (int i = 0; i < 11; i++)
        {
            if (sbc.Squad.SquadSlots[i].futCardExists())
            {
                var idTag = duplicateFutCardsIds.getItemById(sbc.Squad.SquadSlots[i].FUTCardInteractable.futCardId);
                // Cards placed in the squad are consumed: a stored count of 3 becomes 2, while a
                // count of 1 removes the entry.
                if (idTag.value > 1)
                {
                    idTag.value -= 1;
                }
                else
                {
                    duplicateFutCardsIds.list.Remove(idTag);
                }
            }
        }

        // Saved before the animation is shown, so the rewards are already stored while it plays.
        SaveManager.EncryptedSave<SavesData>(Initializer.savedData, SavesData.EncryptedDataPath);
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Resetting the counter here is what makes every phase's thresholds start from zero.
    /// </summary>
    private void jumpToNextAnimationPhase()
    {
        animationCounter = 0;
        animationPhase++;
    }
}
