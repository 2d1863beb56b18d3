/*
 * Button for one version of a card. Assigning FUTCard styles the button from the card's colours
 * and overall rating and makes a click open that card in the CardViewer scene; assigning null
 * destroys the button.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class VersionButtonBehaviour : MonoBehaviour
{
    private FUTCard futCard;
    public FUTCard FUTCard
    {
        get
        {
            return futCard;
        }
        set
        {
            futCard = value;

            if (futCard != null)
            {
                GetComponent<Button>().onClick.AddListener(() => { SceneManager.LoadScene("CardViewer"); CardViewerMenu.FUTCardInteractable = new FUTCardInteractable(null, futCard); });
                // The version already shown in the viewer stays visible but cannot be clicked.
                if (futCard == CardViewerMenu.FUTCardInteractable.FUTCard)
                {
                    GetComponent<Button>().interactable = false;
                }

                GetComponent<Image>().color = futCard.Card.LateralStripColor;
                transform.Find("Gradient").GetComponent<Image>().color = futCard.Card.BackgroundColor;
                transform.Find("Value").GetComponent<Text>().color = futCard.Card.PlayerImageColor;
                transform.Find("Value").GetComponent<Text>().text = futCard.Overall.ToString();
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }

    void Start()
    {
        transform.localPosition = new Vector3(0, 0, 0);
        transform.localScale = new Vector3(1, 1, 1);

        // Turning the LayoutElement off and on makes the layout system rebuild with it after the
        // transform reset.
        GetComponent<LayoutElement>().enabled = false;
        GetComponent<LayoutElement>().enabled = true;
    }

    void Update()
    {

    }
}
