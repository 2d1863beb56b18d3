/*
 * Shows the "group completed" message and grants its reward. startAnimation writes the reward into
 * the saved data (group tag, coins and pack ids), saves it and activates this object. Unity then
 * runs Start, which fills the box from the same group read through SBCMenuBehaviour.current.
 * Update counts frames through three phases: it fades the completed text in and out, then the
 * rewards, and finally enables the Continue button, which calls close.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SBCMenuMessageBackgroundBehaviour : MonoBehaviour
{
    //TRANSFORM-REFERENCES:

    public Transform MessageBox
    {
        // Each property looks up its child by name on every access; a missing child leads to a
        // null-reference exception in the chained call.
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



    //DÉCORATACIÓ DE LA CLASSE:

    void Start()
    {
        // The back button stays hidden while the message plays; close turns it on again.
        MenuBehaviour.setBackButtonActive(false);
        
        // SBCMenuBehaviour.Start assigns this group before it calls startAnimation, so both
        // methods read the same group.
        SquadBuildingChallengesGroup sbcGroup = SBCMenuBehaviour.current.SBCMenuVerticalLayoutBehaviour.SBCGroup;

        StartCoroutine(sbcGroup.setImageToImageComponent(SBCImage.GetComponent<Image>()));
        NameText.GetComponent<Text>().text = sbcGroup.Name.ToUpper();

        // The text shows how many packs are granted, but the image comes only from the first pack,
        // so an empty PacksReward throws at index 0.
        ItemsRewardText.GetComponent<Text>().text = sbcGroup.PacksReward.Count.ToString();
        ItemsRewardImage.GetComponent<Image>().sprite = sbcGroup.PacksReward[0].ContentSprite;

        Vector2 originalSpriteSize = ItemsRewardImage.GetComponent<RectTransform>().sizeDelta;
        Vector2 newSpriteSizeMultiplier = sbcGroup.PacksReward[0].ContentSpriteSizeMultiplier;
        // Component-wise scaling: a 100x100 rect with multiplier (1.5, 0.5) becomes 150x50. Start
        // runs once, so the multiplier is applied once.
        ItemsRewardImage.GetComponent<RectTransform>().sizeDelta = new Vector2(originalSpriteSize.x*newSpriteSizeMultiplier.x, originalSpriteSize.y*newSpriteSizeMultiplier.y);

        CreditsRewardText.GetComponent<Text>().text = sbcGroup.CreditsReward.ToString();

        // Hidden and not clickable until phase 2 ends.
        ContinueButton.gameObject.SetActive(false);
        ContinueButton.GetComponent<Button>().interactable = false;
        ContinueButton.GetComponent<Button>().onClick.AddListener
        (()=>
        {
            close();
        }
        );
    }

    /// <summary>
    /// The counter grows by a fixed 0.1 per frame rather than by elapsed time, so the animation
    /// speed follows the frame rate. animationPhase picks the switch case.
    /// </summary>
    float animationCounter = 0f;
    int animationPhase = 0;
    void Update()
    {
        // Fading in from counter 0.1 to 4.0 takes about 40 frames, and 40 × 0.025 = 1, a full
        // alpha range. Fading out from 6 to 10 removes about the same amount.
        float colorToUnitAddition = 0.025f;
        switch(animationPhase)
        {
            // Phase 0 waits about 20 frames until the counter reaches 2. It then subtracts a whole
            // unit of alpha so the text, if opaque, starts transparent before the fade-in.
            case 0: 
            if(animationCounter >= 2f)
            {
                CompletedText.gameObject.SetActive(true);
                CompletedText.GetComponent<Text>().color -= new Color(0f, 0f, 0f, 1f);
                jumpToNextAnimationPhase();
            }
            break;
            case 1: 
            // Phase 1: fade in up to 4, hold until 6, fade out from 6 to 10, and above 10 swap the
            // text for the reward visuals.
            if(animationCounter <= 5f)
            {
                if(animationCounter <= 4f)
                {
                    CompletedText.GetComponent<Text>().color += new Color(0f, 0f, 0f, colorToUnitAddition);
                }
            }
            else if(animationCounter <= 10f)
            {
                if(animationCounter >= 6f) //6f, 7f, 8f, 9f i 10f
                {
                    CompletedText.GetComponent<Text>().color -= new Color(0f, 0f, 0f, colorToUnitAddition);
                }
            }
            else
            {
                CompletedText.gameObject.SetActive(false);
                ItemsReward.gameObject.SetActive(true);
                // The four reward visuals are made transparent in the same way before phase 2
                // fades them in.
                ItemsRewardText.GetComponent<Text>().color -= new Color(0f, 0f, 0f, 1f);
                ItemsRewardImage.GetComponent<Image>().color -= new Color(0f, 0f, 0f, 1f);
                CreditsReward.gameObject.SetActive(true);
                CreditsRewardText.GetComponent<Text>().color -= new Color(0f, 0f, 0f, 1f);
                CreditsRewardImage.GetComponent<Image>().color -= new Color(0f, 0f, 0f, 1f);
                jumpToNextAnimationPhase();
            }
            break;
            case 2: 
            // Phase 2 uses phase 1's timing, then stays hidden between 10 and 12 before the
            // Continue step.
            if(animationCounter <= 5f)
            {
                if(animationCounter <= 4f)
                {
                    ItemsRewardText.GetComponent<Text>().color += new Color(0f, 0f, 0f, colorToUnitAddition);
                    ItemsRewardImage.GetComponent<Image>().color += new Color(0f, 0f, 0f, colorToUnitAddition);
                    CreditsRewardText.GetComponent<Text>().color += new Color(0f, 0f, 0f, colorToUnitAddition);
                    CreditsRewardImage.GetComponent<Image>().color += new Color(0f, 0f, 0f, colorToUnitAddition);
                }
            }
            else if(animationCounter <= 10f)
            {
                if(animationCounter >= 6f) //6f, 7f, 8f, 9f i 10f
                {
                    ItemsRewardText.GetComponent<Text>().color -= new Color(0f, 0f, 0f, colorToUnitAddition);
                    ItemsRewardImage.GetComponent<Image>().color -= new Color(0f, 0f, 0f, colorToUnitAddition);
                    CreditsRewardText.GetComponent<Text>().color -= new Color(0f, 0f, 0f, colorToUnitAddition);
                    CreditsRewardImage.GetComponent<Image>().color -= new Color(0f, 0f, 0f, colorToUnitAddition);
                }
            }
            else if(animationCounter >= 12f)
            {
                ItemsReward.gameObject.SetActive(false);
                CreditsReward.gameObject.SetActive(false);
                ContinueButton.GetComponent<Button>().interactable = true;
                ContinueButton.gameObject.SetActive(true);
                // Turning the component off stops Update, so animationPhase never goes past 2.
                enabled = false;
            }
            break;
        }
        animationCounter += 0.1f;
    }

    public void close()
    {
        // Restores the back button hidden in Start before hiding the message.
        MenuBehaviour.setBackButtonActive(true);
        gameObject.SetActive(false);
    }

    public void startAnimation()
    {
        // Marking the group delivered first keeps SBCMenuBehaviour.Start from finding it again as
        // an unrewarded finished group.
        SquadBuildingChallengesGroup sbcGroup = SBCMenuBehaviour.current.SBCMenuVerticalLayoutBehaviour.SBCGroup;
        sbcGroup.IsRewardDelivered = true;
        
        List<SBCGroupTagsCollector.SBCGroupTag> sbcGroupTagsList = Initializer.savedData.mySbcGroupsCollection.list;
        // Replaces the tag with the same id or appends a new one, so each group id keeps a single
        // saved tag.
        if(sbcGroupTagsList.Exists(sbcgt => sbcgt.id == sbcGroup.Id))
        {
            sbcGroupTagsList[sbcGroupTagsList.FindIndex(sbct => sbct.id == sbcGroup.Id)] = new SBCGroupTagsCollector.SBCGroupTag(sbcGroup);
        }
        else
        {
            sbcGroupTagsList.Add(new SBCGroupTagsCollector.SBCGroupTag(sbcGroup));
        }
        
        MenuBehaviour.Coins += sbcGroup.CreditsReward;

        foreach(Pack pack in sbcGroup.PacksReward)
        {
            // One id is added per pack, so repeated packs add repeated ids.
            Initializer.savedData.myPackIds.Add(pack.Id);
        }

        // Saved only after the tag, coins and pack ids have all been updated, so one save holds
        // the whole reward.
        SaveManager.EncryptedSave(Initializer.savedData, SavesData.EncryptedDataPath);

        // Activation makes Unity run Start and then Update.
        gameObject.SetActive(true);
    }

    private void jumpToNextAnimationPhase()
    {
        // Resetting the counter makes each phase's timings count from zero.
        animationCounter = 0f;
        animationPhase++;
    }
}
