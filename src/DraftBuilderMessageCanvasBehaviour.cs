/*
 * End-of-draft summary that DraftBuilderBehaviour opens through open. Start wires Continue to load
 * the DraftOverview scene, moves the box one canvas height down and disables the component. open
 * re-enables it, and Update then slides the box back up while open fills in the best three cards,
 * the rating and the counts of distinct leagues and nations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DraftBuilderMessageCanvasBehaviour : MonoBehaviour
{

    Vector3 startPosition;
    int deposY = 0;

    public Transform MessageBackground { get { return transform.Find("MessageBackground"); } }
    public Transform MessageBox { get { return MessageBackground.Find("MessageBox"); } }
    public Transform DraftRating { get { return MessageBox.Find("DraftRating"); } }
    public Transform DraftRatingRadialBar { get { return DraftRating.Find("RadialBar"); } }
    public Transform DraftRatingRadialBarFiller { get { return DraftRatingRadialBar.Find("Filler"); } }
    public Transform DraftRatingText { get { return DraftRating.Find("Text"); } }
    public Transform CardsLayout { get { return MessageBox.Find("CardsLayout"); } }
    public Transform LeaguesLayout { get { return MessageBox.Find("LeaguesLayout"); } }
    public Transform LeaguesLayoutQuantity { get { return LeaguesLayout.Find("Quantity"); } }
    public Transform NationsLayout { get { return MessageBox.Find("NationsLayout"); } }
    public Transform NationsLayoutQuantity { get { return NationsLayout.Find("Quantity"); } }
    public Transform ContinueButton { get { return MessageBox.Find("ContinueButton"); } }


    // Start is called before the first frame update
    void Start()
    {
        ContinueButton.GetComponent<Button>().onClick.AddListener(delegate
        {
            SceneManager.LoadScene("DraftOverview");
        });

        startPosition = MessageBox.localPosition;
        // The offset equals the canvas height rounded, so the box starts fully below the visible
        // canvas.
        deposY = Mathf.RoundToInt(DraftBuilderBehaviour.current.Canvas.GetComponent<RectTransform>().rect.size.y);
        MessageBox.localPosition = new Vector3(startPosition.x, startPosition.y - deposY, startPosition.z);
        // Disabling stops Update until open enables the component again.
        enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        MessageBox.localPosition = new Vector3(startPosition.x, startPosition.y - deposY, startPosition.z);

        // When the offset has reached 0, the box has just been placed at its start position, so
        // the animation stops.
        if (deposY == 0)
            enabled = false;

        // Each frame the offset shrinks by a fifth, using integer division, plus 1, and never
        // drops below 0. 1000 becomes 799, then 639, slowing near the end: 4 becomes 3, then 2.
        deposY = Mathf.Max(0, Mathf.RoundToInt(deposY - deposY / 5 - 1 ));
    }


    public void open()
    {
        enabled = true;
        MessageBackground.gameObject.SetActive(true);

        // extract best cards
        Draft draft = DraftMenuBehaviour.draft;
        Dictionary<League, int> leaguesList = new Dictionary<League, int>(); // leghe, quantità
        Dictionary<Nation, int> nationsList = new Dictionary<Nation, int>(); // nazioni, quantità
        List<FUTCardInteractable> bestCards = new List<FUTCardInteractable>();
        foreach (SquadSlot ss in draft.Team.Squad.SquadSlots)
        {
            FUTCardInteractable futCardInteractable = ss.FUTCardInteractable;
            FUTCard card = futCardInteractable.FUTCard;
            
            // bestCards
            if (bestCards.Count < 3)
                bestCards.Add(futCardInteractable);
            else
            {
                // Once three cards are held, index 2 is the lowest because of the descending sort
                // below. A newcomer replaces it on a higher overall, or on an equal overall with a
                // higher DiscardPrice.
                FUTCard lastCard = bestCards[2].FUTCard;
                if (card.overall > lastCard.overall)
                    bestCards[2] = futCardInteractable;
                else if (card.overall == lastCard.overall)
                    if (card.DiscardPrice > lastCard.DiscardPrice)
                        bestCards[2] = futCardInteractable;
            }
            // The sort runs on every pass so that bestCards[2] stays the weakest card kept.
            bestCards.Sort((x, y) => y.FUTCard.overall.CompareTo(x.FUTCard.overall));


            // leghe e nazioni
            if (ss.Index < 11)
            {
                // leagues
                League league = card.Club.League;
                // Only slots with Index below 11 are counted. The dictionary maps each league to
                // the number of starters from it, and only its key count is shown.
                if (leaguesList.ContainsKey(league))
                    leaguesList[league] = leaguesList[league] + 1;
                else
                    leaguesList.Add(league, 1);

                // nations
                Nation nation = card.PlayerBio.Nation;
                if (nationsList.ContainsKey(nation))
                    nationsList[nation] = nationsList[nation] + 1;
                else
                    nationsList.Add(nation, 1);
            }

        }

        Squad squad = draft.Team.Squad;
        // The score is rating plus chemistry, shown as a fraction of 200. For example, 80 and 95
        // give 175, a 0.875 fill, drawn white. 180 and above is yellow, 100 to 179 is white, and
        // anything lower is red.
        int rating = squad.Rating + squad.TeamChemistry;
        DraftRatingRadialBarFiller.GetComponent<Image>().fillAmount = ((float)rating) / 200;
        DraftRatingText.GetComponent<Text>().text = rating.ToString();
        Color color = new Color();
        if (rating >= 180)
            color = Color.yellow;
        else if (rating >= 100)
            color = Color.white;
        else
            color = Color.red;
        DraftRatingRadialBarFiller.GetComponent<Image>().color = color;
        DraftRatingText.GetComponent<Text>().color = color;

        int i = 0;
        // The children of CardsLayout get the best cards in order, and the loop stops after
        // bestCards.Count of them; any further children keep whatever they showed before.
        foreach (Transform fut in CardsLayout)
        {
            fut.GetComponent<FUTCardMiniBehaviour>().FUTCardInteractable = bestCards[i];
            i++;
            if (i == bestCards.Count) break;
        }
        LeaguesLayoutQuantity.GetComponent<Text>().text = leaguesList.Count.ToString();
        NationsLayoutQuantity.GetComponent<Text>().text = nationsList.Count.ToString();
    }

}
