/*
 * Provides the player-name search panel for the transfer market filter. Each frame, Update checks
 * the input field. Once the text holds at least three characters and has changed, Update restarts
 * the searchAndShowResults coroutine, while shorter text stops the search and clears the rows. The
 * coroutine spreads its work over frames: it matches names, sorts by value and spawns up to 30
 * TransferMarketPlayerBioButton rows. The static current is set in Awake so that escapeInstruction
 * can reach the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TransferMarketPlayerBioSearcherBehaviour : MonoBehaviour
{
    public static TransferMarketPlayerBioSearcherBehaviour current;

    public Transform PlayerNameInputField { get => transform.Find("PlayerNameInputField"); }
    public Transform ResultsScrollRect { get => transform.Find("ResultsScrollRect"); }
    public Transform ResultsLayoutGroup { get => ResultsScrollRect.Find("LayoutGroup"); }
    public InputField InputField { get => PlayerNameInputField.GetComponent<InputField>(); }

    private Coroutine activeSearchCoroutine;

    /// <summary>
    /// Holds last frame's text, so a search starts only when the input changes, not every frame.
    /// </summary>
    private string prevInputFieldText = string.Empty;

    private void Awake()
    {
        current = this;
    }

    void Start()
    {
    }

    void Update()
    {
        if (InputField.text.Length >= 3)
        {
            if (InputField.text != prevInputFieldText)
            {
                if (activeSearchCoroutine != null)
                {
                    // The previous search is stopped first so an older query stops adding rows.
                    StopCoroutine(activeSearchCoroutine);
                }
                activeSearchCoroutine = StartCoroutine(searchAndShowResults());
            }
        }
        else
        {
            if (activeSearchCoroutine != null)
            {
                StopCoroutine(activeSearchCoroutine);
            }
            foreach (Transform tra in ResultsLayoutGroup)
            {
                Destroy(tra.gameObject);
            }
        }
        prevInputFieldText = InputField.text;
    }

    public static void escapeInstruction()
    {
        if (current.activeSearchCoroutine != null)
        {
            current.StopCoroutine(current.activeSearchCoroutine);
        };
        current.close();
    }

    public void open()
    {
        gameObject.SetActive(true);
        foreach (Transform tra in ResultsLayoutGroup)
        {
            Destroy(tra.gameObject);
        }
        // Focuses the input field so typing goes straight into the search.
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(PlayerNameInputField.gameObject);
    }

    public void close()
    {
        gameObject.SetActive(false);
        // Closing also closes the filter layout on the filter searcher.
        TransferMarketBehaviour.current.TransferMarketFilterSearcherBehaviour.closeFilterLayout();
    }

    public IEnumerator searchAndShowResults()
    {
        IdTagsCollector foundIdTagsCollection = new IdTagsCollector();
        yield return null;
        foreach (PlayerBio pb in Initializer.playerBiosCollection.list)
        {
            // A player matches when either the full fixed name in upper case or the card name
            // contains the input in upper case.
            if (pb.FullFixedNameToUpper.Contains(InputField.text.ToUpper()) || pb.CardName.Contains(InputField.text.ToUpper()))
            {
                foundIdTagsCollection.list.Add(Initializer.playerBiosIdTagsCollection.getItemById(pb.id));
            }
        }
        yield return null;
        // Sorts by value in descending order, so values 88, 91, 75 come out as 91, 88, 75.
        foundIdTagsCollection.list.Sort(delegate (IdTagsCollector.IdTag x, IdTagsCollector.IdTag y)
        {
            return y.value.CompareTo(x.value);
        });
        yield return null;
        GameObject transferMarketPlayerBioButtonPrefab = Resources.Load<GameObject>("Prefabs/TransferMarket/TransferMarketPlayerBioButton");
        foreach (Transform tra in ResultsLayoutGroup)
        {
            Destroy(tra.gameObject);
        }
        // At most 30 rows are created, one per frame, so 45 matches give 30 rows.
        for (int i = 0; i < Mathf.Min(foundIdTagsCollection.list.Count, 30); i++)
        {
            Transform tmpbb = Instantiate(transferMarketPlayerBioButtonPrefab).transform;
            tmpbb.SetParent(ResultsLayoutGroup);
            tmpbb.GetComponent<TransferMarketPlayerBioButtonBehaviour>().build(this, TransferMarketFilterSearcherBehaviour.TransferMarketFilterSearcher, Initializer.playerBiosCollection.getItemById(foundIdTagsCollection.list[i].id));
            yield return null;
        }
    }
}
