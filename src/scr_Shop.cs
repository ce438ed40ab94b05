/*
 * Builds a skin shop: for each skin prefab it creates a preview model and a buy/select button
 * under tr_parent, plus a copy under tr_player that shows the equipped skin. Owned skin indices
 * live in the static skins list and the equipped skin in the static i_selectedSkin; i_selectedPage
 * is the skin currently browsed. ChangeSkinSelection moves the page and ChangeValues restyles that
 * page's button. BuyOrSelect either equips an owned skin and closes the shop, or spends scr_Perm
 * gems on an unowned one. The game is saved after each buy or select.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
 
public class scr_Shop : MonoBehaviour
{
    /// <summary>
    /// Indices into pref_skins. Start adds index 0 if it is missing, and Bought scans this list
    /// linearly.
    /// </summary>
    public static List<int> skins = new List<int>();
    /// <summary>
    /// Must stay within pref_skins' range, because BuildShop and OnEnable index the arrays with it
    /// directly.
    /// </summary>
    public static int i_selectedSkin = 0;
    public GameObject[] pref_skins;
    public GameObject pref_shopButton;
    public Transform tr_parent;
    public GameObject obj_shopCam;
    public GameObject obj_otherCanvas;
    /// <summary>
    /// This array and the two below run parallel, indexed by skin number, and are filled in
    /// BuildShop.
    /// </summary>
    GameObject[] shopSkins; 
    GameObject[] shopButton;
    GameObject[] skinsImPlayer;
    [Space(16)]
    public Transform tr_player;
    int i_selectedPage;
    public Text txt_name;
    public Sprite spr_select, spr_buy;
    /// <summary>
    /// OnEnable runs before Start on an active object, so its first call only sets this flag and
    /// skips the refresh until the arrays exist.
    /// </summary>
    bool first;

    private void Start()
    {
        bool ownsDefaultSkin = false;
        foreach (int item in skins)
        { 
            if (item == 0)
            {
                ownsDefaultSkin = true;
                break; 
            }
        }
        if (!ownsDefaultSkin) skins.Add(0);

        BuildShop();
        // The shop is built once and its parent is then hidden; later openings reach OnEnable with
        // first already true.
        gameObject.transform.parent.gameObject.SetActive(false);
    }

    void BuildShop()
    {
        shopSkins = new GameObject[pref_skins.Length];
        skinsImPlayer = new GameObject[pref_skins.Length];
        shopButton = new GameObject[pref_skins.Length];

        for (int i = 0; i < pref_skins.Length; i++)
        {
            shopSkins[i] = Instantiate(pref_skins[i]);
            // These local values survive the SetParent call below because worldPositionStays is
            // false, so they stay relative to tr_parent.
            shopSkins[i].transform.localEulerAngles = new Vector3(45, 180, 0);
            shopSkins[i].transform.localScale = new Vector3(40, 26.666666f, 40);
            shopSkins[i].transform.localPosition = new Vector3(0, 0, -40);
            shopSkins[i].transform.SetParent(tr_parent, false);
            shopSkins[i].SetActive(false);

            shopButton[i] = Instantiate(pref_shopButton);
            shopButton[i].transform.SetParent(tr_parent, false);
            shopButton[i].transform.localPosition = new Vector3(0, -240, 0);
            shopButton[i].SetActive(false);

            Button button = shopButton[i].GetComponent<Button>();
            // Copying i into t gives each listener its own index; capturing the shared loop
            // variable would give every button the final value of i.
            int t = i;
            button.onClick.AddListener(delegate { BuyOrSelect(t, button.gameObject); });


            skinsImPlayer[i] = Instantiate(pref_skins[i]);
            skinsImPlayer[i].transform.SetParent(tr_player, false);
            skinsImPlayer[i].transform.localPosition = new Vector3(0, 0, 0);
            skinsImPlayer[i].transform.localEulerAngles = new Vector3(0, -180, 0);
            skinsImPlayer[i].transform.localScale = new Vector3(1, 1, 1);
            skinsImPlayer[i].SetActive(false);
        }

        // Guards an empty prefab array; otherwise only the equipped skin's preview, button and
        // player model start visible.
        if (shopSkins.Length != 0)
        {
            shopSkins[i_selectedSkin].SetActive(true);
            shopButton[i_selectedSkin].SetActive(true);
            skinsImPlayer[i_selectedSkin].SetActive(true);
        }

        i_selectedPage = i_selectedSkin;
        ChangeValues();
    }

    bool Bought(int i)
    {
        foreach (int item in skins)
        {
            if (item == i) return true;
        }
        return false;
    }

    /// <summary>
    /// One price shared by every unowned skin, used both for the purchase check and for the button
    /// label.
    /// </summary>
    int cost = 750;
    public void BuyOrSelect(int i, GameObject button)
    {
        // For an owned skin: equip it, hide the shop panel, show the other canvas and switch off
        // the shop camera.
        if (Bought(i))
        {
            foreach (GameObject skin in skinsImPlayer) skin.SetActive(false);
            i_selectedSkin = i;
            skinsImPlayer[i_selectedSkin].SetActive(true);
            tr_parent.parent.gameObject.SetActive(false);
            obj_otherCanvas.SetActive(true);
            obj_shopCam.SetActive(false);
        }
        else
        {
            // With 900 gems, the skin is added and 750 is deducted, leaving 150; it is equipped at
            // once while the shop stays open.
            if (scr_Perm.i_gems >= cost)
            {
                scr_Sounds.aud.PlayOneShot(scr_Sounds.ac_unlock);
                skins.Add(i);

                scr_Perm.i_gems -= cost;
                foreach (GameObject skin in skinsImPlayer) skin.SetActive(false);
                i_selectedSkin = i;
                skinsImPlayer[i_selectedSkin].SetActive(true);
                scr_Game.ChangeCoins();
            }
            else
            {
                FindObjectOfType<TIP>().ShowMessage("钻石不足");    
            }
            // Restyles the button after a buy or a failed buy, so a just-bought skin shows the
            // select state.
            ChangeValues();
        }
        // Runs on every path, including a purchase that failed for lack of gems.
        scr_Perm.Save();
    }

    /// <summary>
    /// Shows skin i on the player without changing ownership or i_selectedSkin; OnTestUseEnd puts
    /// the equipped skin back.
    /// </summary>
    public void TestUse(int i)
    {
        foreach (GameObject skin in skinsImPlayer) skin.SetActive(false);
        skinsImPlayer[i].SetActive(true);
    }

    public void OnTestUseEnd()
    {
        TestUse(i_selectedSkin);
    }

    public void ChangeSkinSelection(bool right)
    {
        scr_Sounds.aud.PlayOneShot(scr_Sounds.ac_but);
        if (right)
        {
            shopButton[i_selectedPage].SetActive(false);
            shopSkins[i_selectedPage].SetActive(false);
            // Wraps forward: with 5 skins, index 4 goes back to 0.
            i_selectedPage = i_selectedPage >= (shopSkins.Length - 1) ? 0 : i_selectedPage + 1;
            ChangeValues();
            shopButton[i_selectedPage].SetActive(true);
            shopSkins[i_selectedPage].SetActive(true);
        }
        else
        {
            shopButton[i_selectedPage].SetActive(false);
            shopSkins[i_selectedPage].SetActive(false);
            // Wraps backward: index 0 goes to the last index.
            i_selectedPage = i_selectedPage > 0 ? i_selectedPage - 1 : shopSkins.Length - 1;
            ChangeValues();
            shopButton[i_selectedPage].SetActive(true);
            shopSkins[i_selectedPage].SetActive(true);
        }        
    }

    void ChangeValues()
    {
        // Owned pages get the select label and sprite, with child 1 hidden and the label centred.
        // Unowned pages show the price, show child 1 and shift the label 16 units right.
        if (Bought(i_selectedPage))
        {
            shopButton[i_selectedPage].transform.GetChild(0).GetComponent<Text>().text = "选择";
            shopButton[i_selectedPage].transform.GetChild(1).gameObject.SetActive(false);
            shopButton[i_selectedPage].transform.GetChild(0).localPosition = new Vector3(0, shopButton[i_selectedPage].transform.GetChild(0).localPosition.y, 0);
            shopButton[i_selectedPage].transform.GetChild(0).GetComponent<Text>().color = Color.white;
            shopButton[i_selectedPage].GetComponent<Image>().sprite = spr_select;
        }   
        else
        {
            shopButton[i_selectedPage].transform.GetChild(0).GetComponent<Text>().text = cost.ToString();
            shopButton[i_selectedPage].GetComponent<Image>().sprite = spr_buy;
            if (scr_Perm.i_gems >= cost)
            {
                shopButton[i_selectedPage].transform.GetChild(0).GetComponent<Text>().color = Color.white;
                shopButton[i_selectedPage].transform.GetChild(0).localPosition = new Vector3(16, shopButton[i_selectedPage].transform.GetChild(0).localPosition.y, 0);
                shopButton[i_selectedPage].transform.GetChild(1).gameObject.SetActive(true);
            }
            else
            {
                shopButton[i_selectedPage].transform.GetChild(0).GetComponent<Text>().color = Color.HSVToRGB(0, 0, 1);
                shopButton[i_selectedPage].transform.GetChild(0).localPosition = new Vector3(16, shopButton[i_selectedPage].transform.GetChild(0).localPosition.y, 0);
                shopButton[i_selectedPage].transform.GetChild(1).gameObject.SetActive(true);
            }
        }  
        
        // The name text and its first child's text both get the skin name, read from the str_name
        // component on the preview instance.
        txt_name.text = shopSkins[i_selectedPage].GetComponent<str_name>().skinName;
        txt_name.transform.GetChild(0).GetComponent<Text>().text = shopSkins[i_selectedPage].GetComponent<str_name>().skinName;

    }

    public void OnEnable()
    {
        if (!first)
        {
            first = true;
            return;
        }            

        // Reopening resets browsing to the equipped skin and hides every other preview and button.
        for (int i = 0; i < shopSkins.Length; i++)
        {
            if (i_selectedSkin == i)
            {
                shopSkins[i].SetActive(true);
                shopButton[i].SetActive(true);

            }
            else
            {
                shopSkins[i].SetActive(false);
                shopButton[i].SetActive(false);
            }
        }

        i_selectedPage = i_selectedSkin;
        ChangeValues();
    }
}
