/*
 * Builds one clickable entry in a transfer market filter list. A build overload stores the owning
 * searcher behaviour, the filter kind and either an id or a name, then setChildren fills the
 * entry's Image and Text children and adds a Button listener. Clicking writes the chosen value
 * into the searcher reached statically through TransferMarketFilterSearcherBehaviour, then asks
 * the owning behaviour to close the filter layout. Card and Role entries are keyed by name;
 * Nation, League and Club entries are keyed by id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TransferMarketFilterElementBehaviour : MonoBehaviour
{
    public enum Filters { Card, Role, Nation, League, Club }

    private TransferMarketFilterSearcherBehaviour transferMarketFilterSearcherBehaviour;
    private Filters filter;
    private int filterId;
    private string filterName;
    // Start is called before the first frame update
    void Start()
    {
    }
    /// <summary>
    /// Id overload for Nation, League and Club, which look their item up by id; filterName stays
    /// unset, so Card and Role entries need the name overload.
    /// </summary>
    public void build(TransferMarketFilterSearcherBehaviour transferMarketFilterSearcherBehaviour, Filters filter, int filterId)
    {
        this.transferMarketFilterSearcherBehaviour = transferMarketFilterSearcherBehaviour;
        this.filter = filter;
        this.filterId = filterId;

        setChildren();
    }
    /// <summary>
    /// Name overload for Card and Role, whose names must be keys of cardsLists or rolesLists.
    /// </summary>
    public void build(TransferMarketFilterSearcherBehaviour transferMarketFilterSearcherBehaviour, Filters filter, string filterName)
    {
        this.transferMarketFilterSearcherBehaviour = transferMarketFilterSearcherBehaviour;
        this.filter = filter;
        this.filterName = filterName;

        setChildren();
    }
    void setChildren()
    {
        switch (filter)
        {
            case Filters.Card:
                // The Dictionary indexer throws KeyNotFoundException when filterName is not a key,
                // so the name must come from that dictionary.
                List<Card> cardList = TransferMarketFilterSearcher.cardsLists[filterName];

                transform.Find("Image").gameObject.SetActive(true);
                // A list with exactly one card shows that card's own mini sprite; otherwise the
                // name picks a tier sprite, e.g. "GOLD" with three cards gives MiniGoldSprite, and
                // any other name falls back to MiniSpecialSprite.
                if (cardList.Count == 1)
                {
                    transform.Find("Image").GetComponent<Image>().sprite = cardList[0].SpriteMini;
                }
                else if (filterName == "BRONZE")
                {
                    transform.Find("Image").GetComponent<Image>().sprite = Card.MiniBronzeSprite;
                }
                else if (filterName == "SILVER")
                {
                    transform.Find("Image").GetComponent<Image>().sprite = Card.MiniSilverSprite;
                }
                else if (filterName == "GOLD")
                {
                    transform.Find("Image").GetComponent<Image>().sprite = Card.MiniGoldSprite;
                }
                else
                {
                    transform.Find("Image").GetComponent<Image>().sprite = Card.MiniSpecialSprite;
                }


                // Card art uses a fixed 84x100 size; nation flags below use 100x67.
                transform.Find("Image").GetComponent<RectTransform>().sizeDelta = new Vector2(84, 100);
                transform.Find("Text").GetComponent<Text>().text = filterName;

                // AddListener appends, so each build call on the same entry adds another listener;
                // the lambda reads filterName when clicked.
                GetComponent<Button>().onClick.AddListener(() =>
                {
                    TransferMarketFilterSearcherBehaviour.TransferMarketFilterSearcher.CardsDictionaryKey = filterName;

                    transferMarketFilterSearcherBehaviour.closeFilterLayout();
                });

                break;

            case Filters.Role:
                List<Role> roleList = TransferMarketFilterSearcher.rolesLists[filterName];

               
                // Role labels are shown upper-cased, while card labels keep the key as written.
                transform.Find("Text").GetComponent<Text>().text = filterName.ToUpper();

                GetComponent<Button>().onClick.AddListener(() =>
                {
                    TransferMarketFilterSearcherBehaviour.TransferMarketFilterSearcher.RolesDictionaryKey = filterName;

                    transferMarketFilterSearcherBehaviour.closeFilterLayout();
                });

                break;

            case Filters.Nation:
                // The nation is looked up once here, and the click handler captures that object.
                Nation nation = Initializer.nationsCollection.getItemById(filterId);

               
                // The image is loaded by a coroutine run on this component, so the sprite may
                // appear some frames later, and the GameObject must be active for StartCoroutine
                // to run.
                StartCoroutine(nation.setImageToImageComponent(transform.Find("Image").GetComponent<Image>(), true));
                transform.Find("Image").GetComponent<RectTransform>().sizeDelta = new Vector2(100, 67);
                transform.Find("Text").GetComponent<Text>().text = nation.Name;

                GetComponent<Button>().onClick.AddListener(() =>
                {
                    TransferMarketFilterSearcherBehaviour.TransferMarketFilterSearcher.Nation = nation;

                    transferMarketFilterSearcherBehaviour.closeFilterLayout();
                });

                break;

            case Filters.League:
                League league = Initializer.leaguesCollection.getItemById(filterId);

               
                StartCoroutine(league.setImageToImageComponent(transform.Find("Image").GetComponent<Image>(), true));
               
                transform.Find("Text").GetComponent<Text>().text = league.Name;

                GetComponent<Button>().onClick.AddListener(() =>
                {
                    // Goes through the searcher's League setter, which clears Club only when the
                    // assigned league is null.
                    TransferMarketFilterSearcherBehaviour.TransferMarketFilterSearcher.League = league;

                    transferMarketFilterSearcherBehaviour.closeFilterLayout();
                });

                break;

            case Filters.Club:
                Club club = Initializer.clubsCollection.getItemById(filterId);

                
                StartCoroutine(club.setImageToImageComponent(transform.Find("Image").GetComponent<Image>(), true));
             
                transform.Find("Text").GetComponent<Text>().text = club.Name;

                GetComponent<Button>().onClick.AddListener(() =>
                {
                    // Sets the club alone; League and Nation keep their current values.
                    TransferMarketFilterSearcherBehaviour.TransferMarketFilterSearcher.Club = club;

                    transferMarketFilterSearcherBehaviour.closeFilterLayout();
                });

                break;
        }
    }
}
