/*
 * One entry in the card choice list. build stores the card, creates a CardMini preview and fills
 * the text line and the league, club and nation images. A click passes the stored card to the
 * draft's active selection slot and closes the choice rect, whose close refreshes the builder.
 */
using UnityEngine;
using UnityEngine.UI;

public class DraftFUTCardChoiceElementBehaviour : MonoBehaviour
{

    // components
    public Transform CardMiniRect { get { return transform.Find("CardMiniRect"); } }
    public Transform InfoLayout { get { return transform.Find("InfoLayout"); } }
    public Transform PlayerName { get { return InfoLayout.Find("PlayerName"); } }
    public Transform LeagueImage { get { return InfoLayout.Find("LeagueImage"); } }
    public Transform ClubImage { get { return InfoLayout.Find("ClubImage"); } }
    public Transform NationImage { get { return InfoLayout.Find("NationImage"); } }

    FUTCard futCard;
    public FUTCard FUTCard { get { return this.futCard; } }





    // Start is called before the first frame update
    void Start()
    {
        // sceglie la carta di questo elemento per lo slot di selezione attivo
        GetComponent<Button>().onClick.AddListener(delegate
        {
            // The choice is recorded before close, so the fullRefresh that close runs already
            // shows the chosen card.
            DraftMenuBehaviour.draft.chooseCard(DraftMenuBehaviour.draft.ActiveSelectionSlot, this.futCard);
            DraftBuilderBehaviour.current.FUTCardChoiceRect.GetComponent<DraftFUTCardChoiceRectBehaviour>().close();
        });
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    public void build(FUTCard futCard)
    {

        this.futCard = futCard;

        // Scale and position are reset after SetParent so the preview sits at the origin of
        // CardMiniRect at unit scale.
        Transform fut = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/CardMini")).transform;
        fut.SetParent(CardMiniRect);
        fut.localScale = new Vector3(1, 1, 1);
        fut.localPosition = new Vector3(0, 0, 0);
        fut.GetComponent<FUTCardMiniBehaviour>().FUTCardInteractable = new FUTCardInteractable(null, futCard);

        PlayerBio pb = futCard.PlayerBio;
        // The line joins the overall, the card name and the role name with " | ".
        PlayerName.GetComponent<Text>().text = futCard.overall + " | " + pb.CardName + " | " + futCard.Role.Name;
        Club club = futCard.Club;
        // Each image is loaded by a coroutine on this component, so it appears after build
        // returns.
        StartCoroutine(club.League.setImageToImageComponent(LeagueImage.GetComponent<Image>()));
        StartCoroutine(club.setImageToImageComponent(ClubImage.GetComponent<Image>()));
        StartCoroutine(pb.Nation.setImageToImageComponent(NationImage.GetComponent<Image>()));
    }
}
