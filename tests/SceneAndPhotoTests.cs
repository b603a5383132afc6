using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static PlayerRun;

// Issue 8: background picker, turning the model, photo, price tags.
public class SceneAndPhotoTests
{
    const string Item = "\"DontDestoryObject/UI Root/Camera/SceneUI(Clone)/Scroll View/Grid/SceneItem(Clone)#";
    // the skirt under a name over four characters
    const string Skirt = "{\"category\":\"30\",\"subcategory\":\"百褶半身长裙\",\"skuId\":\"sku-skirt01\",\"dealPrice\":\"129.00\",\"texture\":\"http://server.example:8271/cloth/skirt01_tex.json\",\"model\":\"http://server.example:8271/cloth/skirt01_mesh.json\",\"user\":\"u001\",\"mutex\":\"\",\"brandId\":\"brand02\"}";

    [Fact]
    public void BackgroundPickerThenTurningTheModel()
    {
        string[] s = Sections(PlayerRun.Run("--scene LoadScene --user u001", $@"wait 5
click SelectScenesBtn
dump Grid
touch 30 0
click {Item}1""
frames 2
dump Game
dump Grid
click {Item}2""
frames 2
dump Game
click EnterBtn
dump ""UI Root""
touch 30 0
dump Role
dump 3DScene
touch -60 0
dump Role
dump 3DScene
click SelectScenesBtn
dump Grid
click {Item}2""
frames 2
dump 3DScene
click {Item}1""
frames 2
dump Game
dump 3DScene
click ExitBtn
dump ""UI Root""
click RolePropertyBtn
touch 30 0
dump Role
click ExitBtn
click WuTaiBtn
wait 1
touch 30 0
dump Role
click FanHuiBtn
wait 1
dump Game
"));
        // the server's two flat backgrounds with their bundle icons, the 3D scene with its local icon; the saved choice (0) selected
        Assert.Contains("Grid\n  SceneItem(Clone) UITexture.mainTexture=bg01_icon\n    SelectIcon UISprite.spriteName=select\n" +
            "  SceneItem(Clone) pos=(200, 0, 0) UITexture.mainTexture=bg02_icon\n  SceneItem(Clone) pos=(400, 0, 0) UITexture.mainTexture=Icon-X", s[3]);
        // a flat background: its texture on AppBG, only the clicked item selected
        Assert.Contains("Game\n  AppBG pos=(0, 1, 3) MeshRenderer.textures=[bg02]", s[7]);
        Assert.Contains("bg02_icon\n    SelectIcon", s[8]);
        Assert.Single(s[8].Split("SelectIcon").Skip(1));
        // the 3D scene: AppBG (1) instead of AppBG, scene_01 built under 3DScene
        Assert.EndsWith("Game\n  AppBG (1)", s[11]);
        Assert.DoesNotContain("AppBG pos", s[11]);
        Assert.Contains("MainUI(Clone)", s[13]);
        Assert.DoesNotContain("SceneUI", s[13]);
        // one finger: the role turns, the scene camera too (Scene_01 registered), clamped 160..200; no turn in SceneUI
        Assert.Contains("Role rot=(-0, 150, -0)", s[15]);
        Assert.Contains("SceneCamera pos=(0, 1.2, 4) rot=(-0, 160, 0)", s[16]);
        Assert.Contains("Role rot=(0, 210, 0)", s[18]);
        Assert.Contains("SceneCamera pos=(0, 1.2, 4) rot=(-0, 200, 0)", s[19]);
        // the saved choice is selected on reopening; clicking the 3D scene again builds nothing new
        Assert.Contains("Icon-X\n    SelectIcon", s[21]);
        Assert.Single(s[24].Split("scene_01").Skip(1));
        // back to a flat background: the 3D scene gone
        Assert.Contains("Game\n  AppBG pos=(0, 1, 3) MeshRenderer.textures=[bg02]", s[27]);
        Assert.DoesNotContain("AppBG (1)", s[27]);
        Assert.EndsWith("3DScene\n3DScene", s[28]);
        Assert.Contains("MainUI(Clone)", s[30]);
        // the role screen and the runway: touch switched off, nothing turns
        Assert.Contains("Role rot=(0, 210, 0)", s[33]);
        Assert.Contains("Role pos=(0, 0, -10) scale", s[38]);
        // back from the runway: the flat background's texture kept for the new scene
        Assert.Contains("AppBG pos=(0, 1, 3) MeshRenderer.textures=[bg02]", s[41]);
    }

    [Fact]
    public void PhotoNeedsClothesThenSavedShownAndPassedToThePhone()
    {
        InTmp("UNITY_PERSISTENT_PATH", dir =>
        {
            string[] s = Sections(PlayerRun.Run("--scene LoadScene --user u001", $@"wait 5
click FenXiangBtn
dump ShowMsgUI
send ExternalInteraction PhoneCallUnityDress {Top}
wait 1
click FenXiangBtn
dump ""UI Root""
wait 3
dump ""UI Root""
"));
            Assert.Contains("Label UILabel.text=\"请穿好衣服哦！\"", s[3]);
            Assert.DoesNotContain("phone: UnityCallPhoneShare", s[2]);
            string path = Path.Combine(dir, "photo.png");
            Assert.Contains($"phone: UnityCallPhoneShare({path})", s[6]);
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(path).Take(4));
            // MainUI open again, OcclusionUI showing the picture; after 3 s it has closed itself
            Assert.Contains("    MainUI(Clone)", s[7]);
            Assert.Contains("    OcclusionUI(Clone)\n      OccTex UITexture.mainTexture=\n", s[7]);
            Assert.Contains("    MainUI(Clone)", s[9]);
            Assert.DoesNotContain("OcclusionUI", s[9]);
        });
    }

    // In-process: the phone app started as the player does, frames stepped here.
    static void Tap(string path) { var go = GameObject.Find(path); UIEventListener.Get(go).onClick(go); Engine.Step(); }
    static Transform Tag(string name) => GameObject.Find("ShowPriceUI(Clone)").transform.Find(name);
    static string Label(Transform tag, string path) => tag.Find(path).GetComponent<UILabel>().text;
    static int Lines() => ((List<Transform[]>)typeof(GLLINES).GetField("lines", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GLLINES.Instance)).Count;
    static void Dress(string json) { GameObject.Find("ExternalInteraction").SendMessage("PhoneCallUnityDress", json); Frames(60); }

    [Fact]
    public void PriceTagsFollowTheWornTopAndBottomAndPhotoStepsInProcess()
    {
        InApp("u001", dir =>
        {
            SceneManager.LoadSceneNow("LoadScene");
            Frames(300);
            Dress(Top);
            var ui = TSingleton<UIManager>.Instance;
            // only the top on: its short name as "name price" in BG01, the empty bottom hidden, one line
            ui.OpenUI(EnumUIType.SHOWPRICEUI);
            Frames(2);
            Transform upper = Tag("Upper"), lower = Tag("Lower");
            Assert.Equal("T恤 99.00", Label(upper, "BG01/Title"));
            Assert.False(upper.Find("BG").gameObject.activeSelf);
            Assert.False(lower.gameObject.activeSelf);
            Assert.Equal(1, Lines());
            // closing removes its lines and callbacks
            ui.CloseUI(EnumUIType.SHOWPRICEUI);
            Frames(1);
            Assert.Equal(0, Lines());
            Assert.Null(typeof(DressManager).GetField("callBackXieZhuang", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(DressManager.Instance));
            Assert.Null(DressManager.Instance.callBackDress);
            // top and bottom: the long name in BG with title and price, two lines; a tap opens the product on the phone
            Dress(Skirt);
            ui.OpenUI(EnumUIType.SHOWPRICEUI);
            Frames(2);
            lower = Tag("Lower");
            Assert.Equal("百褶半身长裙", Label(lower, "BG/Title"));
            Assert.Equal("129.00", Label(lower, "BG/Price"));
            Assert.False(lower.Find("BG01").gameObject.activeSelf);
            Assert.True(Tag("Upper").gameObject.activeSelf);
            Assert.Equal(2, Lines());
            Tap("ShowPriceUI(Clone)/Upper/BG01");
            Tap("ShowPriceUI(Clone)/Lower/BG");
            Assert.Equal(new[] { "UnityOpenPhoneProductDetailsUI(sku-top01)", "UnityOpenPhoneProductDetailsUI(sku-skirt01)" }, Phone.Calls.TakeLast(2));
            // undressing while open: both tags hidden, both lines dropped
            Tap("XieZhuangBtn");
            Frames(1);
            Assert.False(Tag("Upper").gameObject.activeSelf);
            Assert.False(Tag("Lower").gameObject.activeSelf);
            Assert.Equal(0, Lines());
            // photo: at the end-of-frame wait the UI is closing and the share background shows; a second tap then does nothing
            ui.CloseAllUI();
            ui.OpenUI(EnumUIType.MAINUI);
            Frames(2);
            Dress(Top);
            int calls = Phone.Calls.Count;
            var main = GameObject.Find("FenXiangBtn");
            UIEventListener.Get(main).onClick(main);
            Assert.Equal(calls, Phone.Calls.Count);
            GameObject share = GameObject.Find("ShareBG");
            Assert.NotNull(share);
            Assert.False(GlobeData.IsScreenshot);
            Assert.Null(ui.GetOpenUI<MainUI>(EnumUIType.MAINUI));
            UIEventListener.Get(main).onClick(main); // the second tap
            Engine.Step();
            Assert.Equal(new[] { "UnityCallPhoneShare(" + Path.Combine(dir, "photo.png") + ")" }, Phone.Calls.Skip(calls));
            Assert.False(share.activeSelf);
            Assert.NotNull(GlobeData.OccTex);
        });
    }

    [Fact]
    public void TouchTurnsTheRoleAndRegisteredCamerasOnlyWhileSwitchedOn()
    {
        Engine.Reset();
        var th = new GameObject("Role").AddComponent<TouchHandle>();
        var got = new List<float>();
        TouchHandle.TouchMonthd m = got.Add;
        TouchHandle.Instance.AddMonthdTolist3dScene(m);
        void Move(float dx, float dy) { Input.FeedTouch(new Vector2(dx, dy)); Engine.Step(); }
        Move(30, 0); // TouchSwicth starts off
        th.TouchSwicth = true;
        Move(30, 0);
        Move(0, 40); // a vertical move turns nothing
        th.enabled = false;
        Move(30, 0);
        th.enabled = true;
        TouchHandle.Instance.RemoveMonthdToList3dScene(m);
        Move(-50, 0);
        Assert.Equal(new[] { -30f, 0f }, got.Select(a => a + 0f));
        Assert.Equal(20f, th.transform.localEulerAngles.y, 3);
    }
}
