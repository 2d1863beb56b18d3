/*
 * Fills the player bio panel from the card held in CardViewerMenu.FUTCardInteractable: Start
 * writes the club, league and nation names and the skill moves, weak foot, strong foot, age,
 * height and workrate values into named Text children. Every child is found by name under
 * "LayoutGroup" each time a property is read. The badge, logo and flag images are set only when
 * refresh is called, through coroutines supplied by the club, league and nation objects.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerBioRectBehaviour : MonoBehaviour
{
    /// <summary>
    /// Transform.Find returns null when no child has the name, so a missing "LayoutGroup" makes
    /// every chained lookup below throw a NullReferenceException.
    /// </summary>
    Transform LayoutGroup{
        get{ return transform.Find("LayoutGroup"); }
    }
    Transform Club{
        get{ return LayoutGroup.Find("Club"); }
    }
    Transform League{
        get{ return LayoutGroup.Find("League"); }
    }
    Transform Nation{
        get{ return LayoutGroup.Find("Nation"); }
    }
    Transform SkillMoves{
        get{ return LayoutGroup.Find("SkillMoves"); }
    }
    Transform WeakFoot{
        get{ return LayoutGroup.Find("WeakFoot"); }
    }
    Transform StrongFoot{
        get{ return LayoutGroup.Find("StrongFoot"); }
    }
    Transform Age{
        get{ return LayoutGroup.Find("Age"); }
    }
    Transform Height{
        get{ return LayoutGroup.Find("Height"); }
    }
    Transform Workrates{
        get{ return LayoutGroup.Find("Workrates"); }
    }
    void Start()
    {
        Club.Find("Name").GetComponent<Text>().text = CardViewerMenu.FUTCardInteractable.FUTCard.Club.Name;
        League.Find("Name").GetComponent<Text>().text = CardViewerMenu.FUTCardInteractable.FUTCard.Club.League.Name;
        Nation.Find("Name").GetComponent<Text>().text = CardViewerMenu.FUTCardInteractable.FUTCard.PlayerBio.Nation.Name;
        SkillMoves.Find("Value").GetComponent<Text>().text = CardViewerMenu.FUTCardInteractable.FUTCard.PlayerBio.skillMoves.ToString();
        WeakFoot.Find("Value").GetComponent<Text>().text = CardViewerMenu.FUTCardInteractable.FUTCard.PlayerBio.weakFoot.ToString();
        StrongFoot.Find("Value").GetComponent<Text>().text = CardViewerMenu.FUTCardInteractable.FUTCard.PlayerBio.strongFoot;
        Age.Find("Value").GetComponent<Text>().text = CardViewerMenu.FUTCardInteractable.FUTCard.PlayerBio.age.ToString();
        // Only the first three characters of the height's text are kept, so a height of 180 is
        // shown as "180 cm".
        Height.Find("Value").GetComponent<Text>().text = CardViewerMenu.FUTCardInteractable.FUTCard.PlayerBio.height.ToString().Substring(0, 3) + " cm"; 
        Workrates.Find("Value").GetComponent<Text>().text = CardViewerMenu.FUTCardInteractable.FUTCard.PlayerBio.workrates;     
    }
    void Update()
    {

    }

    /// <summary>
    /// Each coroutine runs on this MonoBehaviour, so Unity stops it if this GameObject is
    /// deactivated or destroyed before the image is assigned.
    /// </summary>
    public void refresh(){
        StartCoroutine(CardViewerMenu.FUTCardInteractable.FUTCard.Club.setImageToImageComponent(Club.Find("Badge").GetComponent<Image>()));
        StartCoroutine(CardViewerMenu.FUTCardInteractable.FUTCard.Club.League.setImageToImageComponent(League.Find("Logo").GetComponent<Image>()));
        StartCoroutine(CardViewerMenu.FUTCardInteractable.FUTCard.PlayerBio.Nation.setImageToImageComponent(Nation.Find("Flag").GetComponent<Image>()));
        
    }
}
