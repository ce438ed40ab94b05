/*
 * Checks each feature of the game through the same scene that the start builds. Each test builds a
 * fresh GameScene after sending Console output to a buffer and clearing PlayerPrefs and ButtonAD's
 * static type. It then drives the scene with Play or direct calls and asserts on State lines,
 * static fields, PlayerPrefs and counts of printed lines. Tests must not run in parallel, because
 * the engine's roots, Time, PlayerPrefs, script statics and Console are all shared static state.
 * The last test runs the built program in two separate processes to check the saved file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test per feature of the game, each from a clean state in the start's scene.</summary>
public class GameTests
{
    readonly GameScene scene;
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        // Redirected before the scene is built, so prints from its first frame land in the buffer
        // too; SoundsPlayTheirClips relies on that frame printing nothing.
        Console.SetOut(output);
        // Cleared before the scene, so scr_Perm.Awake finds no saved gems, selected skin or owned
        // skins, even if PlayerPrefs.txt was read at load.
        PlayerPrefs.DeleteAll();
        // A static survives from one test to the next, so it is reset here.
        ButtonAD.m_Type = ClickType.Null;
        scene = new GameScene();
    }

    string Seen(string line) => scene.State()[line];
    /// <summary>
    /// Counts whole lines that match exactly, so a partial match is not counted.
    /// </summary>
    int Printed(string line) => output.ToString().Split('\n').Count(l => l == line);
    static bool Shown(string path) => GameObject.Find(path);

    [Fact]
    public void RewardedAdGrantsGemsOnce()
    {
        scene.Play("Canvas/AdButton");
        Assert.Equal(1, Printed("rewarded ad shown"));
        Assert.Equal(200, scr_Perm.i_gems);
        Assert.Equal(200, PlayerPrefs.GetInt("i_gems"));
        // A second callback with no new ad pays nothing more.
        GameObject.Find("Canvas/AdButton").GetComponent<ButtonAD>().CallBack();
        Assert.Equal(200, scr_Perm.i_gems);
    }

    [Fact]
    public void WinScreenAdDoublesTheReward()
    {
        scene.Play("Canvas/Win/ad_gems");
        // With CoinReward 50 the player goes from 0 to 100 gems.
        Assert.Equal(2 * scr_Game.CoinReward, scr_Perm.i_gems);
        Assert.False(Shown("Canvas/Win/ad_gems"));
        Assert.Equal(scr_Perm.i_gems, PlayerPrefs.GetInt("i_gems"));
    }

    [Fact]
    public void IapPanelOpensAndCloses()
    {
        scene.Play("Canvas/IapButton");
        Assert.True(Shown("Canvas/IapPanel"));
        scene.Play("Canvas/IapPanel/Close");
        Assert.False(Shown("Canvas/IapPanel"));
    }

    [Fact]
    public void IapScriptsWithoutButtonWireNothing()
    {
        new GameObject("NoButton").AddComponent<HwShowIapBtn>();
        new GameObject("NoClose").AddComponent<IapPanel>();
        // The frame runs Awake and Start of both scripts with no button set, and must not throw.
        Engine.Frame(1 / 60f);
        Assert.True(Shown("NoClose"));
    }

    [Fact]
    public void SplashLoadsTheSceneOnceAfterWaitTime()
    {
        // After the constructor's frame this reaches about 176 frames, about 2.93 s, still short
        // of WaitTime 3; "1" adds 61 frames and passes it.
        scene.Play("2.9");
        Assert.Equal(0, Printed("load scene: Game"));
        scene.Play("1");
        Assert.Equal(1, Printed("load scene: Game"));
    }

    [Fact]
    public void OnEnableShowShowsObjEachTimeAndIgnoresNull()
    {
        scene.Play("Canvas/Win/ad_gems");
        // Toggling Canvas re-enables Win, whose OnEnableShow shows the used ad_gems button again.
        scene.Canvas.SetActive(false);
        scene.Canvas.SetActive(true);
        Assert.True(Shown("Canvas/Win/ad_gems"));
        // Obj is left null here; enabling must not throw.
        new GameObject("Empty").AddComponent<OnEnableShow>().gameObject.SetActive(true);
    }

    [Fact]
    public void ShopOpensOnTheEquippedSkin()
    {
        // GameScene builds ShopCanvas active, yet after the first frame it is hidden.
        Assert.False(Shown("ShopCanvas"));
        Assert.Equal(new[] { 0 }, scr_Shop.skins);
        Assert.Equal(new[] { "Classic(Clone)", "Gold(Clone)", "Neon(Clone)" }, Enumerable.Range(0, GameScene.SkinNames.Length).Select(i => scene.Player.transform.GetChild(i).gameObject.name));
        Assert.Equal("Classic(Clone)", Seen("player wears"));
        scene.Play("Canvas/ShopButton");
        Assert.Equal("Classic, button: 选择", Seen("shop page"));
        Assert.True(Shown("ShopCanvas/Skins/Classic(Clone)"));
        Assert.Equal("Classic", GameObject.Find("ShopCanvas/Name/Shadow").GetComponent<Text>().text);
        scene.Play("ShopCanvas/Right");
        scene.ShopCanvas.SetActive(false);
        scene.ShopCanvas.SetActive(true);
        // Closing and reopening drops the browsed Gold page and returns to the equipped Classic.
        Assert.Equal("Classic, button: 选择", Seen("shop page"));
    }

    [Fact]
    public void BrowsingWrapsAtBothEnds()
    {
        scene.Play("Canvas/ShopButton");
        // Left from Classic, index 0, wraps to Neon, index 2.
        scene.Play("ShopCanvas/Left");
        Assert.Equal("Neon, button: 750", Seen("shop page"));
        Assert.True(Shown("ShopCanvas/Skins/Buy(Clone)/Gem"));
        scene.Play("ShopCanvas/Right");
        Assert.Equal("Classic, button: 选择", Seen("shop page"));
        Assert.False(Shown("ShopCanvas/Skins/Buy(Clone)/Gem"));
        scr_Perm.i_gems = 800;
        scene.Play("ShopCanvas/Right");
        Assert.True(Shown("ShopCanvas/Skins/Buy(Clone)/Gem"));
        // One each for ShopButton, Left and the two Rights.
        Assert.Equal(4, Printed("sound: button"));
    }

    [Fact]
    public void BuyingUnlocksWithEnoughGemsOnly()
    {
        scene.Play("Canvas/ShopButton");
        scene.Play("ShopCanvas/Right");
        scene.Play("ShopCanvas/Skins/Buy(Clone)");
        Assert.Equal("钻石不足", Seen("tip"));
        Assert.Equal(new[] { 0 }, scr_Shop.skins);
        Assert.Equal("Classic(Clone)", Seen("player wears"));
        Assert.Equal(0, Printed("sound: unlock"));

        // Try2 only changes what the player wears; the Buy still buys the browsed Gold, and 800 −
        // 750 leaves the 50 shown.
        scr_Perm.i_gems = 800;
        scene.Play("ShopCanvas/Try2");
        scene.Play("ShopCanvas/Skins/Buy(Clone)");
        Assert.Equal(1, Printed("sound: unlock"));
        Assert.Equal(new[] { 0, 1 }, scr_Shop.skins);
        Assert.Equal("50 (label 50)", Seen("gems"));
        Assert.Equal("Gold(Clone)", Seen("player wears"));
        Assert.Equal("0,1", PlayerPrefs.GetString("skins"));
        Assert.Equal("Gold, button: 选择", Seen("shop page"));
    }

    [Fact]
    public void SelectingAnOwnedSkinWearsItAndClosesTheShop()
    {
        // Owning Neon in advance makes its Buy button select rather than buy.
        scr_Shop.skins.Add(2);
        scene.Play("Canvas/ShopButton");
        scene.Play("ShopCanvas/Left");
        scene.Play("ShopCanvas/Try1");
        scene.Play("ShopCanvas/Skins/Buy(Clone)");
        Assert.Equal("Neon(Clone)", Seen("player wears"));
        Assert.Equal(2, scr_Shop.i_selectedSkin);
        Assert.Equal("Canvas, Canvas/Win/ad_gems", Seen("shown"));
    }

    [Fact]
    public void TryingOnDoesNotEquip()
    {
        scene.Play("Canvas/ShopButton");
        scene.Play("ShopCanvas/Try1");
        scene.Play("ShopCanvas/Try2");
        Assert.Equal("Neon(Clone)", Seen("player wears"));
        Assert.Equal(0, scr_Shop.i_selectedSkin);
        scene.Play("ShopCanvas/TryEnd");
        Assert.Equal("Classic(Clone)", Seen("player wears"));
    }

    [Fact]
    public void SoundsPlayTheirClips()
    {
        var sounds = UnityEngine.Object.FindObjectOfType<scr_Sounds>();
        sounds.Button();
        sounds.BuyButton();
        Assert.Equal("sound: button\nsound: unlock\n", output.ToString().Replace("\r", ""));
    }

    [Fact]
    public void VacuumPullsOnlyBallsHorizontally()
    {
        scene.Play("Ball>Vacuum");
        // Ball at (3, 2, 4), Vacuum at the origin: the horizontal direction (−3, 0, −4) has length
        // 5, and 15 × (−0.6, 0, −0.8) gives (−9, 0, −12), with the height dropped.
        Assert.Equal("velocity (-9.00, 0.00, -12.00)", Seen("ball"));
        scene.Ball.GetComponent<Rigidbody>().velocity = default;
        GameObject.Find("Vacuum").SendMessage("OnTriggerStay", scene.Ball.GetComponent<Collider>());
        Assert.Equal("velocity (-9.00, 0.00, -12.00)", Seen("ball"));

        // Untagged, so the vacuum must leave its velocity at zero.
        var box = new GameObject("Box").AddComponent<Rigidbody>();
        box.transform.position = new Vector3(1, 0, 0);
        box.gameObject.AddComponent<Collider>();
        scene.Play("Box>Vacuum");
        GameObject.Find("Vacuum").SendMessage("OnTriggerStay", box.GetComponent<Collider>());
        Assert.Equal(default, box.velocity);
    }

    [Fact]
    public void WallMovesLeftFirstThenBackAndForth()
    {
        float start = scene.Wall.transform.position.x, min = start, max = start;
        Assert.True(start < 0);
        // 600 frames are 10 s of game time, enough to reach both ends.
        for (int i = 0; i < 600; i++)
        {
            Engine.Frame(1 / 60f);
            min = Math.Min(min, scene.Wall.transform.position.x);
            max = Math.Max(max, scene.Wall.transform.position.x);
        }
        Assert.InRange(min, -2.5f, -2.25f);
        Assert.InRange(max, 2.25f, 2.5f);
    }

    [Fact]
    public void WallRemovesAllButThePlayer()
    {
        scene.Play("Player>Wall");
        Assert.True(scene.Player.activeSelf);
        scene.Play("Ball>Wall");
        Assert.Equal("gone", Seen("ball"));
        // The ball's position at its removal, and the only line printed in this test.
        Assert.Equal("particles at (3.00, 2.00, 4.00)\n", output.ToString().Replace("\r", ""));
    }

    static string Start(params string[] inputs)
    {
        // Runs the built program in its own process; it shares this working folder and so
        // PlayerPrefs.txt.
        var start = new ProcessStartInfo("dotnet", inputs.Prepend("example.dll")) { RedirectStandardOutput = true };
        using var process = Process.Start(start);
        return process.StandardOutput.ReadToEnd();
    }

    [Fact]
    public void ProgressIsKeptAcrossStarts()
    {
        File.Delete("PlayerPrefs.txt");
        // Four ads give 4 × 200 = 800 gems; buying Gold for 750 leaves 50, and the purchase saves
        // the file.
        Start("Canvas/AdButton", "Canvas/AdButton", "Canvas/AdButton", "Canvas/AdButton", "Canvas/ShopButton", "ShopCanvas/Right", "ShopCanvas/Skins/Buy(Clone)");
        string next = Start("Canvas/ShopButton");
        Assert.Contains("gems: 50 (label 50)", next);
        Assert.Contains("player wears: Gold(Clone)", next);
        Assert.Contains("shop page: Gold, button: 选择", next);
    }
}
