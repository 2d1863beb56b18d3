/*
 * Shows one pack in the store list: build fills its image, name, description, size and either its
 * price or how many copies the player owns, depending on the store's mode. When lightning-round
 * data is passed in, it also shows the time left, the discount and the remaining quantity.
 * Quantities of local rounds are kept in the saved lightningRoundTags, and refreshLocalLRQuantity
 * asks the store to rebuild once a local round runs out. A click hands this element to the store's
 * message background.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class PacksStoreElementBehaviour : MonoBehaviour
{
    private Pack pack;
    public Pack Pack { get { return pack; } }
    private int discount;
    /// <summary>
    /// Integer arithmetic truncates: price 999 with a 15 discount gives 999 * 85 / 100 = 849.
    /// </summary>
    public int PackPrice { get { return this.pack.Price * (100 - this.discount) / 100; } }

    /// <summary>
    /// "0" marks a local round, whose quantity is tracked in saved data rather than by the server.
    /// </summary>
    private string globalString = "0";
    public string GlobalString { get { return this.globalString; } }

    /// <summary>
    /// Stays -1 for plain packs; set to the round id only when build receives round data.
    /// </summary>
    private int id = -1;
    public int Id { get { return this.id; } }

    public Transform PackImage { get { return this.transform.Find("PackImage"); } }
    public Transform[] PackImages { get { return new Transform[] { this.PackImage.Find("Image0"), this.PackImage.Find("Image1") }; } }
    public Transform TextsLayout { get { return this.transform.Find("TextsLayout"); } }
    public Transform PackName { get { return this.TextsLayout.Find("PackName"); } }
    public Transform Description { get { return this.TextsLayout.Find("Description"); } }
    public Transform Size { get { return this.TextsLayout.Find("Size"); } }
    public Transform SizeText { get { return this.Size.Find("Text"); } }
    public Transform SizeImage { get { return this.Size.Find("Image"); } }
    public Transform Price { get { return this.TextsLayout.Find("Price"); } }
    public Transform PriceText { get { return this.Price.Find("Text"); } }
    public Transform PriceImage { get { return this.Price.Find("Image"); } }
    public Transform Quantity { get { return this.TextsLayout.Find("Quantity"); } }
    public Transform QuantityText { get { return this.Quantity.Find("Text"); } }
    public Transform LightningRound { get { return this.transform.Find("LightningRound"); } }
    public Transform LightningRoundTime { get { return this.LightningRound.Find("Time"); } }
    public Transform LightningRoundDiscount { get { return this.LightningRound.Find("Discount"); } }
    public Transform LightningRoundQuantity { get { return this.LightningRound.Find("Quantity"); } }

    void Start()
    {
        // Disabling stops per-frame calls only; build, the button listener and the public methods
        // still work.
        this.enabled = false;
    }

    /// <summary>
    /// Expected right after AddComponent; the discount is set before any use of PackPrice so the
    /// shown price already includes it.
    /// </summary>
    public void build(Pack pack, List<string> lrStrings = null)
    {
        if (lrStrings != null)
            this.discount = System.Convert.ToInt32(lrStrings[2]);
        this.pack = pack;

        Button button = this.GetComponent<Button>();
        button.onClick.RemoveAllListeners();
        // Clicking only passes this element to the message background's property.
        button.onClick.AddListener(delegate { PacksStoreBehaviour.current.MessageBackground.GetComponent<PacksStoreMessageBackgroundBehaviour>().PacksStoreElementBehaviour = this; });

        Sprite[] sprites = pack.Sprites;
        this.PackImages[0].GetComponent<Image>().sprite = sprites[0];
        this.PackImages[1].GetComponent<Image>().sprite = sprites[1];
        this.PackName.GetComponent<Text>().text = this.Pack.Name;
        this.Description.GetComponent<Text>().text = this.Pack.Description;
        this.SizeText.GetComponent<Text>().text = "x" + pack.Size;

        switch (PacksStoreBehaviour.packsStoreMode)
        {
            case PacksStoreBehaviour.PacksStoreModes.Store:
            case PacksStoreBehaviour.PacksStoreModes.LightningRounds:
                this.Price.gameObject.SetActive(true);
                if (this.PackPrice != 0)
                    this.PriceText.GetComponent<Text>().text = this.PackPrice.ToString("#,##0", new CultureInfo("it-IT"));
                else
                    this.PriceText.GetComponent<Text>().text = "Free";
                break;
            case PacksStoreBehaviour.PacksStoreModes.MyPacks:
                this.Quantity.gameObject.SetActive(true);
                // Counts every owned copy of this pack id, since the store shows duplicates as a
                // single element.
                this.QuantityText.GetComponent<Text>().text = "x" + Initializer.savedData.myPackIds.FindAll(delegate(int i) { return i == pack.Id; }).Count;
                if (!pack.IsStorePack && pack.ContentSprite != pack.Sprite)
                    this.SizeImage.GetComponent<Image>().sprite = pack.ContentSprite;
                break;
        }

        if (lrStrings != null)
        {
            this.id = System.Convert.ToInt32(lrStrings[0]);
            this.globalString = lrStrings[1];
            int quantity = System.Convert.ToInt32(lrStrings[3]);
            Timer t = new Timer(lrStrings[4]);

            this.LightningRound.gameObject.SetActive(true);
            // Relies on the store's timer already being fetched by checkLightningRounds.
            this.LightningRoundTime.Find("Text").GetComponent<Text>().text = t.roundedTimeDiffernceString(PacksStoreBehaviour.current.timer);
            if (this.globalString == "0")
            {
                this.LightningRoundQuantity.Find("Text").GetComponent<Text>().color = Color.white;
                // The tag is created only the first time, with the server quantity; later builds
                // keep the stored value.
                if (!Initializer.savedData.lightningRoundTags.list.Exists(it => it.id == id))
                    Initializer.savedData.lightningRoundTags.list.Add(new IdTagsCollector.IdTag(this.id, quantity, 0));
                this.refreshLocalLRQuantity();
            }
            else
            {
                this.gameObject.GetComponent<Image>().color = new Color(0.0625f, 0.0625f, 0.1875f);
                this.LightningRoundQuantity.Find("Text").GetComponent<Text>().text = quantity.ToString();
            }
            if (this.discount != 0)
                this.LightningRoundDiscount.Find("Text").GetComponent<Text>().text = this.discount + "% OFF";
            else
                this.LightningRoundDiscount.gameObject.SetActive(false);
        }
    }

    public void refreshLocalLRQuantity()
    {
        // A value above zero is shown, -1 hides the quantity as unlimited, and any other value
        // rebuilds the whole store, whose filter then drops this round.
        IdTagsCollector.IdTag it = Initializer.savedData.lightningRoundTags.getItemById(this.id);
        if (it.value > 0)
            this.LightningRoundQuantity.Find("Text").GetComponent<Text>().text = it.value.ToString();
        else if (it.value == -1)
            this.LightningRoundQuantity.gameObject.SetActive(false);
        else
            PacksStoreBehaviour.current.refresh();
    }

    /// <summary>
    /// Returns the saved tag for this element's round id.
    /// </summary>
    public IdTagsCollector.IdTag getPromoPackTag()
    {
        return Initializer.savedData.lightningRoundTags.getItemById(this.id);
    }
}
