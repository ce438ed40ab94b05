using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The game's scene as the Unity scene holds it: every script of src/ on its objects, with the
/// inspector values that its code expects, loaded in place of the last one, with its first frame
/// run. Art and clips are blank placeholders.
/// </summary>
public class GameScene
{
    /// <summary>
    /// The order gives each skin its index 0, 1 and 2, which the Try buttons, the saved owned-skins
    /// list and State's reading of the Player's first children all use.
    /// </summary>
    public static readonly string[] SkinNames = { "Classic", "Gold", "Neon" };
    public readonly GameObject Canvas, ShopCanvas, ShopCam, IapPanel, Player, Tip, Name, Ball, Wall;
    public readonly Text Gems;

    public GameScene()
    {
        // Resets roots, coroutines and Time.time, so objects from an earlier GameScene get no more
        // frames and Find no longer reaches them. Script statics such as scr_Perm.i_gems are not
        // reset here; scr_Perm.Awake reloads them.
        Engine.Clear();
        var prefabs = new GameObject("Prefabs");
        // Only this parent is inactive, so the templates' own scripts never wake, while copies
        // made by Instantiate start active because each template's own activeSelf is true.
        prefabs.SetActive(false);
        var skins = new GameObject[SkinNames.Length];
        for (int i = 0; i < skins.Length; i++)
        {
            skins[i] = Make(SkinNames[i], prefabs);
            skins[i].AddComponent<str_name>().skinName = SkinNames[i];
        }
        // The shop's buy button template; State later reads its copy's Label at
        // ShopCanvas/Skins/Buy(Clone), and the tests show or hide its Gem child by price.
        var buy = Make("Buy", prefabs);
        buy.AddComponent<Button>();
        buy.AddComponent<Image>();
        Make("Label", buy).AddComponent<Text>();
        Make("Gem", buy).AddComponent<Image>();

        var soundsObject = Make("Sounds");
        soundsObject.AddComponent<AudioSource>();
        var sounds = soundsObject.AddComponent<scr_Sounds>();
        sounds.ac_but_ = new AudioClip { name = "button" };
        sounds.ac_unlock_ = new AudioClip { name = "unlock" };
        // Perm is created before Canvas and ShopCanvas, and the first frame refreshes roots in
        // creation order, so its Awake loads the saved gems and skins before their scripts' Awake
        // and OnEnable run.
        Make("Perm").AddComponent<scr_Perm>();
        Tip = Make("Tip");
        Tip.AddComponent<Text>();
        Tip.AddComponent<TIP>();

        Canvas = Make("Canvas");
        Gems = Make("Gems", Canvas).AddComponent<Text>();
        Gems.gameObject.AddComponent<scr_Game>().txt_gems_ = Gems;
        // The win-screen ad pays twice this, so 100 gems with this value.
        scr_Game.CoinReward = 50;
        var adButton = Make("AdButton", Canvas).AddComponent<ButtonAD>();
        // ButtonAD casts the 1 to ClickType.T1, the plain rewarded ad.
        Click(adButton.gameObject).AddListener(() => adButton.OnClick(1));
        var win = Make("Win", Canvas);
        var adGems = Make("ad_gems", win).AddComponent<ButtonAD>();
        Click(adGems.gameObject).AddListener(() => adGems.OnClick(2));
        // ad_gems hides itself once used; this puts it back each time Win becomes enabled again.
        win.AddComponent<OnEnableShow>().Obj = adGems.gameObject;
        IapPanel = Make("IapPanel", Canvas);
        // The field is private, so it is set by reflection as the inspector would set it.
        Set(IapPanel.AddComponent<IapPanel>(), "btn", Make("Close", IapPanel).AddComponent<Button>());
        IapPanel.SetActive(false);
        var iapButton = Make("IapButton", Canvas);
        Set(iapButton.AddComponent<HwShowIapBtn>(), "iapPanel", IapPanel.transform);
        Click(iapButton).AddListener(sounds.BuyButton);

        ShopCanvas = Make("ShopCanvas");
        ShopCam = Make("ShopCam");
        ShopCam.SetActive(false);
        Player = Make("Player");
        Player.tag = "Player";
        Player.AddComponent<Collider>();
        Name = Make("Name", ShopCanvas);
        Name.AddComponent<Text>();
        Make("Shadow", Name).AddComponent<Text>();
        var shop = Make("Shop", ShopCanvas).AddComponent<scr_Shop>();
        shop.pref_skins = skins;
        shop.pref_shopButton = buy;
        shop.tr_parent = Make("Skins", ShopCanvas).transform;
        shop.obj_shopCam = ShopCam;
        shop.obj_otherCanvas = Canvas;
        shop.tr_player = Player.transform;
        shop.txt_name = Name.GetComponent<Text>();
        shop.spr_select = new Sprite { name = "select" };
        shop.spr_buy = new Sprite { name = "buy" };
        Click(Make("Right", ShopCanvas)).AddListener(() => shop.ChangeSkinSelection(true));
        Click(Make("Left", ShopCanvas)).AddListener(() => shop.ChangeSkinSelection(false));
        for (int i = 0; i < skins.Length; i++)
        {
            // A for loop shares one variable across iterations, so without this copy every lambda
            // would see i after the loop, 3, instead of 0, 1 or 2.
            int skin = i;
            Click(Make("Try" + i, ShopCanvas)).AddListener(() => shop.TestUse(skin));
        }
        Click(Make("TryEnd", ShopCanvas)).AddListener(shop.OnTestUseEnd);
        var openShop = Click(Make("ShopButton", Canvas));
        openShop.AddListener(sounds.Button);
        // Listeners run in the order added, so the click sound comes before the scene switch; each
        // SetActive(true) runs OnEnable for the scripts under that object.
        openShop.AddListener(() => { Canvas.SetActive(false); ShopCam.SetActive(true); ShopCanvas.SetActive(true); });

        Ball = Make("Ball");
        Ball.tag = "Ball";
        Ball.AddComponent<Collider>();
        Ball.AddComponent<Rigidbody>();
        // Placed away from the Vacuum at the origin, so a pull has a horizontal direction; the
        // wall's particles also print at this position.
        Ball.transform.position = new Vector3(3, 2, 4);
        Make("Vacuum").AddComponent<scr_Staubsauger>();
        Wall = Make("Wall");
        Wall.transform.position = new Vector3(0, 0, 10);
        // Set by a public field; the splash fields below are private and go through Set.
        Wall.AddComponent<scr_wall>().ps = Make("Particles", Wall).AddComponent<ParticleSystem>();
        var splash = Make("Splash").AddComponent<LoadScence>();
        Set(splash, "WaitTime", 3f);
        Set(splash, "ScenceName", "Game");
        // Until this frame no Awake or Start has run, so State would read empty texts.
        Engine.Frame(1 / 60f);
    }

    /// <summary>Plays one input of the start, then runs a frame.</summary>
    public void Play(string input)
    {
        // "Ball>Vacuum" gives { "Ball", "Vacuum" }; any other count of parts is not a trigger
        // input.
        string[] trigger = input.Split('>');
        // The invariant culture makes "3.5" parse everywhere; that gives 210 frames, plus the
        // frame at the end of Play.
        if (float.TryParse(input, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
            for (int i = 0; i < seconds * 60; i++) Engine.Frame(1 / 60f);
        else if (trigger.Length == 2 && GameObject.Find(trigger[1]) is GameObject target && GameObject.Find(trigger[0]) is GameObject other)
            target.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
        else if (GameObject.Find(input)?.GetComponent<Button>() is Button button)
            button.onClick.Invoke();
        else
            Console.WriteLine("nothing shown there");
        // Runs even after a run of frames, so "1" advances 61 frames, not 60.
        Engine.Frame(1 / 60f);
    }

    /// <summary>What a player sees: the start prints each line when it changes.</summary>
    public Dictionary<string, string> State() => new Dictionary<string, string>
    {
        ["gems"] = $"{scr_Perm.i_gems} (label {Gems.text})",
        ["tip"] = Tip.GetComponent<Text>().text,
        ["shop page"] = Name.GetComponent<Text>().text + ", button: " + GameObject.Find("ShopCanvas/Skins/Buy(Clone)/Label")?.GetComponent<Text>().text,
        ["player wears"] = string.Join(", ", Enumerable.Range(0, SkinNames.Length).Select(Player.transform.GetChild).Where(t => t.gameObject.activeSelf).Select(t => t.gameObject.name)),
        ["shown"] = string.Join(", ", new[] { "Canvas", "Canvas/Win/ad_gems", "Canvas/IapPanel", "ShopCanvas", "ShopCam" }.Where(p => GameObject.Find(p))),
        ["ball"] = Ball.activeSelf ? $"velocity {Ball.GetComponent<Rigidbody>().velocity}" : "gone",
        ["wall"] = $"at {Wall.transform.position}",
    };

    /// <summary>
    /// The new object first joins the roots, and SetParent moves it under the parent and refreshes
    /// it.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null)
    {
        var o = new GameObject(name);
        if (parent != null) o.transform.SetParent(parent.transform, false);
        return o;
    }

    /// <summary>
    /// Adds a new Button on each call; a second call on one object would add a second Button, and
    /// Play only clicks the first one GetComponent returns.
    /// </summary>
    static UnityEvent Click(GameObject o) => o.AddComponent<Button>().onClick;

    /// <summary>Sets a private [SerializeField], as the inspector does.</summary>
    static void Set(object component, string field, object value) =>
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
}
