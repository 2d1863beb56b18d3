using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Component on the menu's Bar. Coins set while no menu exists are parked in waitingCoins; they are
/// also in the save, which the bar shows when it starts.
/// </summary>
public class MenuBarManagerBehaviour : MonoBehaviour
{
    public static int waitingCoins;

    void Start()
    {
        setCoins(MenuBehaviour.Coins);
    }

    public void setCoins(int coins)
    {
        transform.Find("CoinsImage").Find("CoinsText").GetComponent<Text>().text = StringUtls.toCorrectedThousands(coins);
    }
}
