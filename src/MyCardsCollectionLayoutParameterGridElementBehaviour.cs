/*
 * Fills one clickable grid tile for a collection filter and, when clicked, sets the matching card,
 * league, club or nation on the shared MyCardsCollectionLayoutBehaviour.current layout. The build
 * method stores the type and id, loads the tile's picture, name and counts from that layout's
 * lookup tables, and tints the fill bar by how complete it is. Start attaches the click listener,
 * which reads the stored fields only when the tile is clicked, so build may run before or after
 * Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;

/// <summary>
/// Grid tile for one collection filter; parameterType picks the kind (0 card, 1 league, 2 club,
/// 3 nation) and valueId the item within it.
/// </summary>
public class MyCardsCollectionLayoutParameterGridElementBehaviour : MonoBehaviour
{
    //hierarchy:

    public Transform Image { get { return transform.Find("Image"); } }
    public Transform Name { get { return transform.Find("Name"); } }
    public Transform Quantity { get { return transform.Find("Quantity"); } }
    public Transform FilledBar { get { return transform.Find("FilledBar"); } }

    /// <summary>
    /// The child named Image under FilledBar, not the tile's own Image child.
    /// </summary>
    public Transform FilledBarFiller { get { return FilledBar.Find("Image"); } }

    /// <summary>
    /// Both fields are set only by build, and the click handler uses them to pick which filter to
    /// apply.
    /// </summary>
    int parameterType, valueId;

    // Use this for initialization
    void Start()
    {
        // On a click, card tiles search Card.list by Id, while the other types look the id up in
        // their Initializer collection.
        GetComponent<Button>().onClick.AddListener(delegate () {

            switch (parameterType)
            {
                case 0: //card
                    MyCardsCollectionLayoutBehaviour.current.Card = System.Array.Find(Card.list, c => c.Id == valueId);
                    break;
                case 1: //league
                    MyCardsCollectionLayoutBehaviour.current.League = Initializer.leaguesCollection.getItemById(valueId);
                    break;
                case 2: //club
                    MyCardsCollectionLayoutBehaviour.current.Club = Initializer.clubsCollection.getItemById(valueId);
                    break;
                case 3: // nation
                    MyCardsCollectionLayoutBehaviour.current.Nation = Initializer.nationsCollection.getItemById(valueId);
                    break;
            }
        });

        // Disabling the component stops the empty Update from running, but the button listener
        // still fires.
        enabled = false;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void build(int parameterType, int valueId)
    {
        this.parameterType = parameterType;
        this.valueId = valueId;

        // The size is read before the switch so the card and nation cases can scale from the
        // prefab's size rather than compounding their own earlier changes.
        Vector2 originalImageSize = Image.GetComponent<Image>().GetComponent<RectTransform>().sizeDelta;

        switch (parameterType)
        {
            case 0: //card
                Card card = Card.list[valueId];
                
                // Narrows the card image to 80/95 of its width, so a 95-wide image becomes 80
                // wide.
                Image.GetComponent<Image>().GetComponent<RectTransform>().sizeDelta = new Vector2(originalImageSize.x * 80 / 95, originalImageSize.y);
                Image.GetComponent<Image>().sprite = card.SpriteMini;
                Name.GetComponent<Text>().text = card.Name.ToUpper();
                // Index 0 holds the collected count and index 1 the total, so 3 of 10 shows "3/10"
                // and fills the bar to 0.3.
                List<int> quantities = MyCardsCollectionLayoutBehaviour.current.quantitiesByCardType[card];
                Quantity.GetComponent<Text>().text = quantities[0] + "/" + quantities[1];
                FilledBarFiller.GetComponent<Image>().fillAmount = ((float)quantities[0] / (float)quantities[1]);

                // A total of zero disables the button, so the tile cannot set a filter with
                // nothing in it.
                if (quantities[1] == 0)
                {
                    GetComponent<Button>().interactable = false;

                }
                break;
            case 1: //league
                League league = Initializer.leaguesCollection.getItemById(valueId);
                StartCoroutine(league.setImageToImageComponent(Image.GetComponent<Image>()));
                Name.GetComponent<Text>().text = league.Name.ToUpper();
                int leagueQuantity = MyCardsCollectionLayoutBehaviour.current.quantitiesByLeague[league];
                Quantity.GetComponent<Text>().text = leagueQuantity + " CLUBS";
                // League tiles show a club count instead of a bar, so the bar is hidden, but its
                // existing fillAmount is still read for colouring below.
                FilledBar.gameObject.SetActive(false);

                if (leagueQuantity == 0)
                {
                    GetComponent<Button>().interactable = false;

                }
                break;
            case 2: //club
                Club club = Initializer.clubsCollection.getItemById(valueId);
                StartCoroutine(club.setImageToImageComponent(Image.GetComponent<Image>()));
                Name.GetComponent<Text>().text = club.Name.ToUpper();
                List<int> clubQuantities = MyCardsCollectionLayoutBehaviour.current.quantitiesByClub[club];
                Quantity.GetComponent<Text>().text = clubQuantities[0] + "/" + clubQuantities[1];
                FilledBarFiller.GetComponent<Image>().fillAmount = (float)clubQuantities[0] / (float)clubQuantities[1];

                if (clubQuantities[1] == 0)
                {
                    GetComponent<Button>().interactable = false;
                }
                break;
            case 3: // nation
                Nation nation = Initializer.nationsCollection.getItemById(valueId);
                // Flattens the flag image to two thirds of its height, so a 90-high image becomes
                // 60 high.
                Image.GetComponent<Image>().GetComponent<RectTransform>().sizeDelta = new Vector2(originalImageSize.x, originalImageSize.y * 2/3);
                StartCoroutine(nation.setImageToImageComponent(Image.GetComponent<Image>()));
                Name.GetComponent<Text>().text = nation.Name.ToUpper();
                List<int> nationQuantities = MyCardsCollectionLayoutBehaviour.current.quantitiesByNation[nation];
                Quantity.GetComponent<Text>().text = nationQuantities[0] + "/" + nationQuantities[1];
                FilledBarFiller.GetComponent<Image>().fillAmount = (float)nationQuantities[0] / (float)nationQuantities[1];

                if (nationQuantities[1] == 0)
                {
                    GetComponent<Button>().interactable = false;
                }
                break;
        }

        float barValue = FilledBarFiller.GetComponent<Image>().fillAmount;

        // Only an exactly full bar gets the blue colour on both the bar and the count text.
        if(barValue == 1f)
        {
            Quantity.GetComponent<Text>().color = new Color(0f, 0.75f, 1f);
            FilledBarFiller.GetComponent<Image>().color = new Color(0f, 0.75f, 1f);
        }
        else
        {
            // Runs from red toward green as the bar fills, e.g. 0.25 gives red 1.5 and green 0.5,
            // 0.5 gives both 1, and 0.75 gives red 0.5 and green 1.5.
            FilledBarFiller.GetComponent<Image>().color = new Color(1 - ((barValue - 0.5f) * 2), barValue * 2, 0f);
        }
    }
}
