/*
 * Shows the end-of-draft reward popup. open fills up to three pack slots and the credit amount,
 * then enables the component so Update slides the message box up from below the canvas to its
 * layout position. Start records that position, pushes the box down by the canvas height and
 * disables itself until open is called. Continue leads to the pack store opened on the player's
 * own packs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DraftOverviewMessageCanvasBehaviour : MonoBehaviour
{
    private Vector3 startPosition;
    /// <summary>
    /// Remaining downward offset in pixels; Update shrinks it toward 0.
    /// </summary>
    private int deposY;

    //References
    public Transform MessageBackground { get { return transform.Find("MessageBackground"); } }
    public Transform MessageBox { get { return MessageBackground.Find("MessageBox"); } }
    public Transform NameText { get { return MessageBox.Find("NameText"); } }
    public Transform RewardLayout { get { return MessageBox.Find("RewardLayout"); } }
    public Transform[] Packs { get { return new Transform[] { RewardLayout.Find("Pack0"), RewardLayout.Find("Pack1"), RewardLayout.Find("Pack2") }; } }
    public Transform Credits { get { return RewardLayout.Find("Credits"); } }
    public Transform ContinueButton { get { return MessageBox.Find("ContinueButton"); } }

    void Start()
    {
        //Button OnClick
        ContinueButton.GetComponent<Button>().onClick.AddListener(() => {
            // A one-shot Initializer flag is cleared here and passed on to the pack store's
            // message background.
            if (Initializer.isReviewToShow)
            {
                Initializer.isReviewToShow = false;
                PacksStoreMessageBackgroundBehaviour.isReviewToShow = true;
            }
            PacksStoreBehaviour.packsStoreMode = PacksStoreBehaviour.PacksStoreModes.MyPacks;
            SceneManager.LoadScene("PackStore");
        });

        //Background and MessageBox
        startPosition = MessageBox.localPosition;
        // The offset equals the canvas height read from the overview's Canvas, which requires
        // DraftOverviewBehaviour.current to be set already.
        deposY = Mathf.RoundToInt(DraftOverviewBehaviour.current.Canvas.GetComponent<RectTransform>().rect.size.y);
        MessageBox.localPosition = new Vector3(startPosition.x, (startPosition.y - deposY), startPosition.z);

        //GameObject
        enabled = false;
    }
    void Update()
    {
        MessageBox.localPosition = new Vector3(startPosition.x, (startPosition.y - (deposY)), startPosition.z);
        if (deposY == 0) enabled = false;
        // Uses integer division: an offset of 1000 becomes 799, then 799-159-1=639, shrinking by
        // about a fifth plus one each frame until clamped at 0. The frame drawn at 0 puts the box
        // exactly at startPosition before the component disables itself.
        deposY = Mathf.Max(0, Mathf.RoundToInt((deposY - ((deposY) / 5)) - 1));
    }

    public void open(Draft.Reward draftReward)
    {
        //status
        enabled = true;

        //visual
        MessageBackground.gameObject.SetActive(true);
        Transform[] packs = Packs;
        for (int i = 0; i < 3; i++)
        {
            if (i < draftReward.packs.Count)
            {
                Pack pack = draftReward.packs[i];
                packs[i].Find("Image").GetComponent<Image>().sprite = pack.Sprite;
                packs[i].Find("Text").GetComponent<Text>().text = pack.Name.ToUpper();
            }
            else
            {
                // Unused slots are hidden, so a reward with fewer than three packs shows only the
                // packs it has.
                packs[i].gameObject.SetActive(false);
            }
        }
        // Credits are shown with thousands formatting only when positive; zero hides the credits
        // block.
        if (draftReward.credits > 0) Credits.Find("Image").Find("Text").GetComponent<Text>().text = StringUtls.toCorrectedThousands(draftReward.credits);
        else Credits.gameObject.SetActive(false);
    }
}
