using UnityEngine;

/// <summary>
/// Player-search panel of the squad and SBC builders; SquadSlotBehaviour is the slot being filled.
/// </summary>
public class SearchSquadPlayerBehaviour : MonoBehaviour
{
    public static SearchSquadPlayerBehaviour current;
    private bool isBuilt;

    public SquadSlotBehaviour SquadSlotBehaviour { get; set; }
    public ParametricSearcherAsRectBehaviour ParametricSearcherAsRectBehaviour { get { return transform.Find("ParametricSearcherAsRect").GetComponent<ParametricSearcherAsRectBehaviour>(); } }

    void Awake()
    {
        // Set here so the searcher's own Start leaves its build to open().
        current = this;
    }

    void Update()
    {
        // Escape on the results only slides back to the search; on the search it closes the panel.
        if (Input.GetKeyDown(KeyCode.Escape) && !ParametricSearcherAsRectBehaviour.ShowResults)
        {
            close();
        }
    }

    public void open()
    {
        gameObject.SetActive(true);
        if (!isBuilt)
        {
            ParametricSearcherAsRectBehaviour.build();
            isBuilt = true;
        }
        ParametricSearcherAsRectBehaviour.refreshRole();
    }

    public void close()
    {
        gameObject.SetActive(false);
    }
}
