/*
 * Publishes the player search screen in the static current during Awake. Start gives the
 * parametric searcher the global card collection from Initializer and then disables this
 * component.
 */
using UnityEngine;

public class PlayerSearchBehaviour : MonoBehaviour
{
    public static PlayerSearchBehaviour current;
    
    /// <summary>
    /// Recomputed from the Canvas child's rect on every read.
    /// </summary>
    public Vector2 CanvasSize{
        get{ return Canvas.GetComponent<RectTransform>().rect.size; }
    }
    public Transform Canvas{
        get{ return transform.Find("Canvas"); }
    }
    public Transform Background{
        get{ return Canvas.Find("Background"); }
    }
    public Transform ParametricSearcherAsRect{
        get{ return Canvas.Find("ParametricSearcherAsRect"); }
    }






    void Awake()
    {
        current = this;
    }
    void Start()
    {
        ParametricSearcherAsRect.GetComponent<ParametricSearcherAsRectBehaviour>().ParametricSearcher.ReferenceFUTCardCollection = Initializer.futCardsCollection;
        enabled = false;
    }
}
