using UnityEngine;
using UnityEngine.SceneManagement;

public class SettingsBehaviour : MonoBehaviour
{
    // Shows the notice badge on the menu's settings entry.
    public static bool isToCheck;

    public static string previousSceneName;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene(previousSceneName);
        }
    }
}
