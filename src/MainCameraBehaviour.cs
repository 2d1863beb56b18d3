using UnityEngine;

/// <summary>
/// Base of the screen behaviours whose elements sit under the scene's "Main Camera" object.
/// </summary>
public class MainCameraBehaviour : MonoBehaviour
{
    public Transform Canvas { get { return GameObject.Find("Main Camera").transform.Find("Canvas"); } }
    public Transform MessageCanvas { get { return GameObject.Find("Main Camera").transform.Find("MessageCanvas"); } }
    public Transform MessageBackground { get { return Canvas.Find("MessageBackground"); } }
    public Transform Background { get { return Canvas.Find("Background"); } }
}
