/*
 * Shows one row in the player search results, with a player's full name, nation flag and overall
 * value. build stores the searcher, the filter searcher and the player bio, and a click writes
 * that bio into the filter's PlayerBio and closes the search panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class TransferMarketPlayerBioButtonBehaviour : MonoBehaviour
{
    private TransferMarketPlayerBioSearcherBehaviour transferMarketPlayerBioSearcherBehaviour;
    private TransferMarketFilterSearcher transferMarketFilterSearcher;
    private PlayerBio playerBio;

    public Transform NameText { get => transform.Find("NameText"); }
    public Transform NationImage { get => transform.Find("NationImage"); }
    public Transform OverallQuad { get => transform.Find("OverallQuad"); }
    public Transform OverallValue { get => transform.Find("OverallValue"); }

    void Start()
    {
        // Scale and position are reset so the row, once parented into the layout group, takes unit
        // scale at its origin.
        transform.localScale = new Vector3(1f, 1f, 1f);
        transform.localPosition = new Vector3(0f, 0f, 0f);
    }

    void Update()
    {
    }

    public void build(TransferMarketPlayerBioSearcherBehaviour tmpbsb, TransferMarketFilterSearcher tmfs, PlayerBio pb)
    {
        transferMarketPlayerBioSearcherBehaviour = tmpbsb;
        transferMarketFilterSearcher = tmfs;
        playerBio = pb;
        GetComponent<Button>().onClick.AddListener(
        delegate
        {
            transferMarketFilterSearcher.PlayerBio = playerBio;
            transferMarketPlayerBioSearcherBehaviour.close();
        });
        NameText.GetComponent<Text>().text = playerBio.FullName;
        // The flag is set by a coroutine running on this row, so it stops if the row is destroyed
        // before it finishes.
        StartCoroutine(playerBio.Nation.setImageToImageComponent(NationImage.GetComponent<Image>()));
        // The overall value is looked up by the bio's id in the id-tags collection rather than
        // read from the bio.
        OverallValue.GetComponent<Text>().text = Initializer.playerBiosIdTagsCollection.getItemById(playerBio.id).value.ToString();
    }
}
