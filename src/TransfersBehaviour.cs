/*
 * Drives the transfers hub scene: a main layout of entry buttons and a transfer-market sub-layout
 * reached from it. Start disables buttons based on the connection, market availability and the
 * cheater flag. It then wires each button to a scene load or a layout switch and shows the list
 * counts as used/capacity. openLayout and closeLayout swap the two layouts and toggle the shared
 * back button. Escape, or a call to the static escapeInstruction, returns to the main layout.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TransfersBehaviour : MainCameraBehaviour
{
    /// <summary>
    /// Layout to reopen on the next Start, set before returning to this scene; -1 means show the
    /// main layout, and it is reset to -1 once used.
    /// </summary>
    public static int returnIndex = -1;

    /// <summary>
    /// Set in Awake so static callers such as escapeInstruction reach the live instance.
    /// </summary>
    public static TransfersBehaviour current;

    public static bool transferMarketAvailability;

    /// <summary>
    /// Each of these properties searches the hierarchy by name on every access.
    /// </summary>
    public Transform MainLayout { get { return Canvas.Find("MainLayout"); } }

    public Transform TransferMarketLayout { get { return Canvas.Find("TransferMarketLayout"); } }

    public Transform StartNewTradeButton { get { return MainLayout.Find("StartNewTradeButton"); } }

    public Transform ShowcaseButton { get { return MainLayout.Find("ShowcaseButton"); } }

    public Transform TransferMarketButton { get { return MainLayout.Find("TransferMarketButton"); } }

    public Transform SearchInMarketButton { get { return TransferMarketLayout.Find("SearchInMarketButton"); } }

    public Transform TransferListButton { get { return TransferMarketLayout.Find("TransferListButton"); } }

    public Transform TransferTargetsButton { get { return TransferMarketLayout.Find("TransferTargetsButton"); } }

    void Awake()
    {
        current = this;

        MessageBackground.gameObject.AddComponent<TransfersMessageBackgroundBehaviour>();
    }

    void Start()
    {
        // A connection error or a closed market disables both online buttons; otherwise a flagged
        // cheater loses only the market button and is shown its ban text.
        if (Initializer.connectionError || !TransfersBehaviour.transferMarketAvailability)
        {
            ShowcaseButton.GetComponent<Button>().interactable = false;
            TransferMarketButton.GetComponent<Button>().interactable = false;
        }
        else if (Initializer.iAmACheater)
        {
            TransferMarketButton.GetComponent<Button>().interactable = false;

            TransferMarketButton.Find("BanText").gameObject.SetActive(true);
        }

        StartNewTradeButton.GetComponent<Button>().onClick.AddListener(() => { MessageBackground.GetComponent<TransfersMessageBackgroundBehaviour>().open(0); });
        ShowcaseButton.GetComponent<Button>().onClick.AddListener(() => { SceneManager.LoadScene("Showcase"); });
        TransferMarketButton.GetComponent<Button>().onClick.AddListener(() => { openLayout(0); });
        SearchInMarketButton.GetComponent<Button>().onClick.AddListener(() => { SceneManager.LoadScene("TransferMarket"); });
        TransferListButton.GetComponent<Button>().onClick.AddListener(() => { TransferListBehaviour.mode = TransferListBehaviour.Modes.TransferList; SceneManager.LoadScene("TransferList"); });
        // Counts filled slots against the fixed array length of the transfer list; targets use
        // TransferTargetsList.maxSize instead.
        TransferListButton.Find("QuantityText").GetComponent<Text>().text = Initializer.savedData.transferList.getQuantity().ToString() + "/" + Initializer.savedData.transferList.list.Length.ToString();
        TransferTargetsButton.GetComponent<Button>().onClick.AddListener(() => { TransferListBehaviour.mode = TransferListBehaviour.Modes.TransferTargets; SceneManager.LoadScene("TransferList"); });
        TransferTargetsButton.Find("QuantityText").GetComponent<Text>().text = Initializer.savedData.transferTargetsList.list.Count.ToString() + "/" + TransferTargetsList.maxSize;

        if (returnIndex != -1)
        {
            openLayout(returnIndex);

            returnIndex = -1;
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            escapeInstruction();
        }
    }

    public static void escapeInstruction()
    {
        // Acts only when a sub-layout is open; on the main layout Escape does nothing here.
        if (!current.MainLayout.gameObject.activeSelf)
        {
            current.closeLayout();
        }
    }

    public void openLayout(int layoutIndex)
    {
        MainLayout.gameObject.SetActive(false);

        MenuBehaviour.setBackButtonActive(true);

        // Only index 0 has a layout; any other index hides the main layout without showing a
        // replacement.
        switch (layoutIndex)
        {
            case 0:
                TransferMarketLayout.gameObject.SetActive(true);
                break;
        }
    }

    public void closeLayout()
    {
        TransferMarketLayout.gameObject.SetActive(false);

        MenuBehaviour.setBackButtonActive(false);

        MainLayout.gameObject.SetActive(true);
    }
}
