/*
 * Represents one FUTCard as a list button. Assigning FUTCard immediately repaints the button
 * through setComponents, so the card's Card, PlayerBio and Role must be set and the named children
 * must exist at that point. Start decides the click action from whether SquadSlotBehaviour was
 * assigned first. Without a slot, a click opens the card in the CardViewer scene. With a slot, a
 * click places the card into that slot in the current squad or SBC builder and closes its search
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class PlayerButtonBehaviour : MonoBehaviour
{
    private FUTCard futCard;
    public FUTCard FUTCard{
        get{ return futCard; }
        set{ 
            futCard = value; 
            setComponents();
        }
    }
    private SquadSlotBehaviour squadSlotBehaviour;
    public SquadSlotBehaviour SquadSlotBehaviour{
        get{ return squadSlotBehaviour; }
        set{ squadSlotBehaviour = value; }
    }



    void Start()
    {
        // Resets the local position and scale so the button sits at its parent's origin at unit
        // scale, whatever transform it was created with.
        GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
        GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);


        if (squadSlotBehaviour == null)
        {
            GetComponent<Button>().onClick.AddListener(() => {
                // The card viewer reads this static after the scene load; the first argument is
                // null here.
                CardViewerMenu.FUTCardInteractable = new FUTCardInteractable(null, futCard);
                SceneManager.LoadScene("CardViewer");                
            });
        }
        else{
            GetComponent<Button>().onClick.AddListener(() => {
                // Building types other than these two leave the click with no effect.
                switch(SquadSlotBehaviour.SquadBuildingType){
                    case SquadSlotBehaviour.SquadBuildingTypes.SquadBuilder:
                        SquadBuilderBehaviour.current.setFutCard(squadSlotBehaviour, futCard);
                        SquadBuilderBehaviour.current.SearchSquadPlayer.GetComponent<SearchSquadPlayerBehaviour>().close();
                        break;
                    case SquadSlotBehaviour.SquadBuildingTypes.SBCBuilder:
                        SBCBuilderBehaviour.current.setFutCard(squadSlotBehaviour, futCard);
                        SBCBuilderBehaviour.current.SearchSquadPlayer.GetComponent<SearchSquadPlayerBehaviour>().close();
                        break;
                }
            });
        }

        // Setting the parent inactive and then active runs OnDisable and then OnEnable on the
        // parent and its children within this frame.
        transform.parent.gameObject.SetActive(false);
        transform.parent.gameObject.SetActive(true);
    }

    /// <summary>
    /// The background uses the card's BackgroundColor, the name and role share PlayerImageColor,
    /// and the overall value and its quad use the lateral strip colours.
    /// </summary>
    public void setComponents(){
        GetComponent<Image>().color = futCard.Card.BackgroundColor;
        transform.Find("PlayerName").GetComponent<Text>().text = futCard.PlayerBio.FullName;  
        transform.Find("PlayerName").GetComponent<Text>().color = futCard.Card.PlayerImageColor; 
        transform.Find("PlayerRole").GetComponent<Text>().text = futCard.Role.Name;  
        transform.Find("PlayerRole").GetComponent<Text>().color = futCard.Card.PlayerImageColor; 
        transform.Find("OverallValue").GetComponent<Text>().text = futCard.Overall.ToString();          
        transform.Find("OverallValue").GetComponent<Text>().color = futCard.Card.LateralStripTextColor;  
        transform.Find("OverallQuad").GetComponent<Image>().color = futCard.Card.LateralStripColor;   
    }
}
