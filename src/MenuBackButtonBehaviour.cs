using UnityEngine;

public class MenuBackButtonBehaviour : MonoBehaviour
{
    public void open()
    {
        gameObject.SetActive(true);
    }

    public void close()
    {
        gameObject.SetActive(false);
    }
}
