/*
 * Records which reward a button asked for and asks SDKManager to show a rewarded ad. When the ad's
 * callback runs, it grants that reward and then clears the stored type.
 */
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;

public class ButtonAD : MonoBehaviour
{    
    public static ClickType m_Type;
    /// <summary>
    /// value is cast directly to ClickType, so the integer passed by the UI event must match an
    /// enum member.
    /// </summary>
    public void OnClick(int value)
    {
        m_Type = (ClickType)value;
        SDKManager.Instance.OnRewardShow(CallBack);
    }

    public void CallBack()
    {
        switch (m_Type)
        {
            case ClickType.T1:
                scr_Perm.i_gems += 200;
                scr_Perm.Save();
                m_Type = ClickType.Null;
                break;
            case ClickType.T2:
                // A CoinReward of 50 adds 100 gems here.
                scr_Perm.i_gems += scr_Game.CoinReward * 2;
                scr_Perm.Save();
                GameObject.Find("Canvas/Win/ad_gems").SetActive(false);
                scr_Perm.Save();
                m_Type = ClickType.Null;
                break;
            default:
                break;
        }
    }
}
