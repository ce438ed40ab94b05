using UnityEngine;
using UnityEngine.UI;

public class scr_Game : MonoBehaviour
{
    /// <summary>
    /// Gems of the won level. The win screen's ad doubles it.
    /// </summary>
    public static int CoinReward;
    public Text txt_gems_;
    static Text txt_gems;

    private void Start()
    {
        txt_gems = txt_gems_;
        ChangeCoins();
    }

    public static void ChangeCoins()
    {
        txt_gems.text = scr_Perm.i_gems.ToString();
    }
}
