using System.Linq;
using UnityEngine;

/// <summary>
/// Keeps the gems, the owned skins and the equipped skin across starts, in PlayerPrefs.
/// </summary>
public class scr_Perm : MonoBehaviour
{
    public static int i_gems;

    private void Awake()
    {
        i_gems = PlayerPrefs.GetInt("i_gems");
        scr_Shop.i_selectedSkin = PlayerPrefs.GetInt("i_selectedSkin");
        scr_Shop.skins = PlayerPrefs.GetString("skins").Split(',', System.StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
    }

    public static void Save()
    {
        PlayerPrefs.SetInt("i_gems", i_gems);
        PlayerPrefs.SetInt("i_selectedSkin", scr_Shop.i_selectedSkin);
        PlayerPrefs.SetString("skins", string.Join(",", scr_Shop.skins));
        PlayerPrefs.Save();
    }
}
