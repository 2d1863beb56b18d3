/*
 * Shows one match highlight on the highlighted team's half of the row, with a mini card, the
 * player's card name and the minute, and hides the other team's half. build stores the highlight
 * first because every child lookup depends on its team id.
 */
using UnityEngine;
using UnityEngine.UI;

public class DraftMatchHighlightBehaviour : MonoBehaviour
{
    public SimpleMatch.MatchHighlight matchHighlight;

    /// <summary>
    /// Builds a new array with two lookups on every access.
    /// </summary>
    public Transform[] Teams => new Transform[] { transform.Find("Team0"), transform.Find("Team1") };
    /// <summary>
    /// matchTeam.id selects Team0 or Team1, and 1 - id gives the other side (0 ↔ 1); ids other than
    /// 0 and 1 fall outside the two-element array.
    /// </summary>
    public Transform HighlightedTeam => Teams[matchHighlight.matchTeam.id];
    public Transform NotHighlightedTeam => Teams[-(matchHighlight.matchTeam.id - 1)];
    public Transform CardMiniRect => HighlightedTeam.Find("CardMiniRect");
    public Transform PlayerName => HighlightedTeam.Find("PlayerName");
    public Transform Minute => HighlightedTeam.Find("Minute");
    public Transform Ball => HighlightedTeam.Find("Ball");
    public Transform Arrow => HighlightedTeam.Find("Arrow");

    public SimpleMatch.MatchHighlight MatchHighlight => matchHighlight;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void build(SimpleMatch.MatchHighlight highlight)
    {
        matchHighlight = highlight;

        NotHighlightedTeam.gameObject.SetActive(false);

        FUTCard futCard = matchHighlight.futCard;

        // The mini card is parented under the highlighted side's CardMiniRect and reset to natural
        // scale and position.
        Transform instance = Instantiate(Resources.Load<GameObject>("Prefabs/CardMini")).transform;
        instance.SetParent(CardMiniRect);
        instance.localScale = new Vector3(1f, 1f, 1f);
        instance.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        instance.GetComponent<FUTCardMiniBehaviour>().FUTCardInteractable = new FUTCardInteractable(null, futCard);

        PlayerBio pb = futCard.PlayerBio;

        PlayerName.GetComponent<Text>().text = pb.CardName;
        // The minute is followed by an apostrophe, e.g. 67 shows as 67'.
        Minute.GetComponent<Text>().text = matchHighlight.minute.ToString() + "'";
    }
}
