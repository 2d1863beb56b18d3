/*
 * Gives each firework particle system a random colour from the fixed palette, plays it, and
 * destroys its GameObject once no particles remain.
 */
using UnityEngine;

public class FireworkBehaviour : MonoBehaviour
{
    //colors
    public static Color[] colors = new Color[]
    {
        new Color(0.5f, 1f, 0f),
        new Color(1f, 0.25f, 0.25f),
        new Color(0f, 0.75f, 1f),
        new Color(1f, 0f, 0.75f),
        new Color(1f, 0.5f, 0f),
        new Color(1f, 1f, 0f)
    };

    //References
    public ParticleSystem ParticleSystem { get { return GetComponent<ParticleSystem>(); } }

    void Start()
    {
        var main = ParticleSystem.main;
        main.startColor = pickRandomColor();
        ParticleSystem.Play();
    }
    void Update()
    {
        if (!ParticleSystem.IsAlive()) Destroy(gameObject);
    }

    //Logic
    private Color pickRandomColor()
    {
        // Random.Range with int arguments excludes the upper bound, so any of the six colours can
        // be picked and the index never overruns.
        return colors[UnityEngine.Random.Range(0, colors.Length)];
    }
}
