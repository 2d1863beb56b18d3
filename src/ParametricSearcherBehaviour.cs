using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base component that holds the ParametricSearcher state plus shared sprites and colours used by
/// the searcher views.
/// </summary>
public class ParametricSearcherBehaviour : MonoBehaviour {

    public Sprite[] buttonsSprites;

    public ParametricSearcher parametricSearcher = new ParametricSearcher(null);

    public Color darkBlue = new Color(0f, 0f, 0.1875f);
    public Color white = new Color(1f, 1f, 1f);
    /// <summary>
    /// 875/1000 = 0.875 red.
    /// </summary>
    public Color lemon = new Color(875f / 1000f, 1f, 0.5f);

    public ParametricSearcher ParametricSearcher {
        get => parametricSearcher;
        set => parametricSearcher = value;
    }

    // Start is called before the first frame update
    void Start() {
    }

    // Update is called once per frame
    void Update() {
    }
}
