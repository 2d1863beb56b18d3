/*
 * Gives the transfer market screen access to its filter searcher, card preview and message
 * background panels by finding them by name under Canvas, and GetComponent, on every property
 * read, so nothing is cached. At start it publishes itself through a static field.
 */
using UnityEngine;
using UnityEngine.UI;

public class TransferMarketBehaviour : MainCameraBehaviour
{
    public static TransferMarketBehaviour current;
    public Transform TransferMarketFilterSearcher { get => Canvas.Find("TransferMarketFilterSearcher"); }
    public Transform CardPreview { get => Canvas.Find("CardPreview"); }
    public TransferMarketFilterSearcherBehaviour TransferMarketFilterSearcherBehaviour { get => TransferMarketFilterSearcher.GetComponent<TransferMarketFilterSearcherBehaviour>(); }
    public TransferMarketCardPreviewBehaviour TransferMarketCardPreviewBehaviour { get => CardPreview.GetComponent<TransferMarketCardPreviewBehaviour>(); }
    public TransferMarketMessageBackgroundBehaviour TransferMarketMessageBackgroundBehaviour { get => MessageBackground.GetComponent<TransferMarketMessageBackgroundBehaviour>(); }
    // Start is called before the first frame update
    void Start()
    {
        // Stores this instance in the static field first, so other scripts can reach the screen
        // without a scene lookup; disabling the component afterwards only stops Unity from calling
        // Update and leaves the properties usable.
        current = this;
        enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
