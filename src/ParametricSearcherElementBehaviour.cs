using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One clickable filter tile in the bar-style searcher. build stores the parent
/// ParametricSearcherAsBarBehaviour, the filter kind and either an id or a name, then setChildren
/// fills the tile's Text and Image and adds a click listener. Each click writes one filter on the
/// parent's parametricSearcher and calls refreshCardDisplayer. Role and Card tiles read
/// parameterName, while League, Club and Nation tiles read parameterId.
/// </summary>
public class ParametricSearcherElementBehaviour : MonoBehaviour {

    public enum Parameters { Role, Nation, League, Club, Card };

    /// <summary>
    /// Parent bar whose searcher each click edits.
    /// </summary>
    ParametricSearcherAsBarBehaviour parametricSearcherBehaviour;
    Parameters parameter;

    /// <summary>
    /// Only one of parameterId and parameterName is filled, depending on which build overload ran.
    /// </summary>
    int parameterId;
    string parameterName;

    // Start is called before the first frame update
    void Start() {
    }

    /// <summary>
    /// Id overload, for League, Club and Nation tiles. Call build once per tile, since each call
    /// adds another click listener.
    /// </summary>
    public void build(ParametricSearcherAsBarBehaviour parametricSearcherBehaviour, Parameters parameter, int parameterId) {
        this.parametricSearcherBehaviour = parametricSearcherBehaviour;
        this.parameter = parameter;
        this.parameterId = parameterId;

        setChildren();
    }

    /// <summary>
    /// Name overload, for Role and Card tiles. The name must be a key of the matching static
    /// dictionary, or the lookup in setChildren throws.
    /// </summary>
    public void build(ParametricSearcherAsBarBehaviour parametricSearcherBehaviour, Parameters parameter, string parameterName) {
        this.parametricSearcherBehaviour = parametricSearcherBehaviour;
        this.parameter = parameter;
        this.parameterName = parameterName;

        setChildren();
    }

    void setChildren() {
        switch (parameter) {
            case Parameters.Role:
                List<Role> groupRoles = ParametricSearcher.rolesLists[parameterName];
                transform.Find("Text").GetComponent<Text>().text = (parameterName).ToUpper();
                GetComponent<Button>().onClick.AddListener(() => {
                    parametricSearcherBehaviour.parametricSearcher.RolesDictionaryKey = parameterName;
                    parametricSearcherBehaviour.refreshCardDisplayer();
                });
                break;

            case Parameters.Card:
                List<Card> groupCards = ParametricSearcher.cardsLists[parameterName];
                transform.Find("Image").gameObject.SetActive(true);
                // A group with one card uses that card's mini sprite. Larger groups pick a tier
                // sprite by name, and any other name gets the special sprite.
                if (groupCards.Count == 1) {
                    transform.Find("Image").GetComponent<Image>().sprite = groupCards[0].SpriteMini;
                } else {
                    // The names are compared in upper case, so group names must be stored that way
                    // to match.
                    if (parameterName == "BRONZE") {
                        transform.Find("Image").GetComponent<Image>().sprite = Card.MiniBronzeSprite;
                    } else if (parameterName == "SILVER") {
                        transform.Find("Image").GetComponent<Image>().sprite = Card.MiniSilverSprite;
                    } else if (parameterName == "GOLD") {
                        transform.Find("Image").GetComponent<Image>().sprite = Card.MiniGoldSprite;
                    } else {
                        transform.Find("Image").GetComponent<Image>().sprite = Card.MiniSpecialSprite;
                    }
                }
                transform.Find("Image").GetComponent<RectTransform>().sizeDelta = new Vector2(84f, 100f);
                transform.Find("Text").GetComponent<Text>().text = (parameterName).ToUpper();
                GetComponent<Button>().onClick.AddListener(() => {
                    parametricSearcherBehaviour.parametricSearcher.CardsDictionaryKey = parameterName;
                    parametricSearcherBehaviour.refreshCardDisplayer();
                });
                break;

            case Parameters.League:
                League league = League.getById(parameterId);
                // The image loads in a coroutine on this tile, so the text shows first.
                StartCoroutine(league.setImageToImageComponent(transform.Find("Image").GetComponent<Image>(), true));
                transform.Find("Text").GetComponent<Text>().text = league.Name;
                GetComponent<Button>().onClick.AddListener(() => {
                    parametricSearcherBehaviour.parametricSearcher.League = league;
                    parametricSearcherBehaviour.refreshCardDisplayer();
                });
                break;

            case Parameters.Club:
                Club club = Initializer.clubsCollection.getItemById(parameterId);
                StartCoroutine(club.setImageToImageComponent(transform.Find("Image").GetComponent<Image>(), true));
                transform.Find("Text").GetComponent<Text>().text = club.Name;
                GetComponent<Button>().onClick.AddListener(() => {
                    parametricSearcherBehaviour.parametricSearcher.Club = club;
                    parametricSearcherBehaviour.refreshCardDisplayer();
                });
                break;

            case Parameters.Nation:
                Nation nation = Initializer.nationsCollection.getItemById(parameterId);
                StartCoroutine(nation.setImageToImageComponent(transform.Find("Image").GetComponent<Image>(), true));
                // Nation flags get a 100 by 67 box, while card art gets 84 by 100.
                transform.Find("Image").GetComponent<RectTransform>().sizeDelta = new Vector2(100, 67);
                transform.Find("Text").GetComponent<Text>().text = nation.Name;
                GetComponent<Button>().onClick.AddListener(() => {
                    parametricSearcherBehaviour.parametricSearcher.Nation = nation;
                    parametricSearcherBehaviour.refreshCardDisplayer();
                });
                break;
        }
    }
}
