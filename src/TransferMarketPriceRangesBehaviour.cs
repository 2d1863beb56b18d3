/*
 * Edits the four price filters in place. Each LayoutN row's minus and plus buttons change entry N
 * of the PriceRanges array fetched in Start, and refresh rewrites every row's label from that
 * array. Done hides this panel and hands control back to the filter searcher's closeFilterLayout.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The market's four price filters (TransferMarketFilterSearcher.PriceRanges: lowest and highest
/// bid, lowest and highest buy now), each stepped by PriceRange; 0 is no filter.
/// </summary>
public class TransferMarketPriceRangesBehaviour : MonoBehaviour
{
    public Transform DoneButton { get { return transform.Find("DoneButton"); } }

    void Start()
    {
        int[] priceRanges = TransferMarketFilterSearcherBehaviour.TransferMarketFilterSearcher.PriceRanges;
        for (int i = 0; i < priceRanges.Length; i++)
        {
            // A copy on each pass, so each handler keeps its own index instead of the loop's final
            // value.
            int index = i;
            transform.Find("Layout" + i).Find("MinusButton").GetComponent<Button>().onClick.AddListener(() =>
            {
                // Below the lowest step the filter goes back to none.
                if (priceRanges[index] > 150)
                    PriceRange.decrease(ref priceRanges[index]);
                else
                    priceRanges[index] = 0;
                refresh();
            });
            transform.Find("Layout" + i).Find("PlusButton").GetComponent<Button>().onClick.AddListener(() =>
            {
                // From 0 (no filter), a press moves to whatever step PriceRange.increase gives
                // above 0.
                PriceRange.increase(ref priceRanges[index]);
                refresh();
            });
        }
        DoneButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            gameObject.SetActive(false);
            TransferMarketBehaviour.current.TransferMarketFilterSearcherBehaviour.closeFilterLayout();
        });
    }

    public void open()
    {
        gameObject.SetActive(true);
        refresh();
    }

    void refresh()
    {
        int[] priceRanges = TransferMarketFilterSearcherBehaviour.TransferMarketFilterSearcher.PriceRanges;
        for (int i = 0; i < priceRanges.Length; i++)
        {
            // Zero and anything below it show as ANY.
            transform.Find("Layout" + i).Find("Text").GetComponent<Text>().text = priceRanges[i] > 0 ? StringUtls.toCorrectedThousands(priceRanges[i]) : "ANY";
        }
    }
}
