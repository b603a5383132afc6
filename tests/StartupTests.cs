using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static PlayerRun;

// Issue 5: start-up to the main screen and the main screen's phone buttons.
public class StartupTests
{
    [Fact]
    public void StartupWithUserThenMainScreenButtons()
    {
        string[] s = Sections(PlayerRun.Run("--scene LoadScene --user u001", @"
dump ""UI Root""
frames 1
dump ""UI Root""
wait 1
dump
click ReturnBtn
click DressClothBtn
dump ""UI Root""
send ExternalInteraction PhoneCallUnityCloseFittingUI
dump ""UI Root""
click DianBtn
dump ShowMsgUI
wait 2
click XieZhuangBtn
dump ShowMsgUI
click RolePropertyBtn
click IntelligenceBtn
dump Accurate
dump Intelligence
"));
        // loading: 0% at first, 8 of 9 steps after a frame (the face config waits half a second)
        Assert.Contains("Label UILabel.text=\"0%\"", s[1]);
        Assert.Contains("Slider UISlider.value=0\n", s[1]);
        Assert.Contains("Label UILabel.text=\"88%\"", s[3]);
        Assert.Contains("Slider UISlider.value=0.88", s[3]);
        Assert.Contains("开始读取身材数据 用户：u001", s[1]);
        Assert.Contains("压缩网格列表初始化完毕！", s[1]);
        // all nine in: modules set up, the phone told, NewMainScene with the flat background and grey MainUI
        Assert.Contains("全部模块数据初始化完成！", s[4]);
        string main = s[5];
        Assert.DoesNotContain("LoadUI", main);
        Assert.Contains("Role rot=(-0, 180, -0) scale=(0.971, 0.971, 0.971)", main); // 165/170
        Assert.Contains("AppBG pos=(0, 1, 3) MeshRenderer.textures=[app_bg]", main);
        Assert.Contains("XieZhuangBtn pos=(-60, -860, 0) UISprite.spriteName=卸装（灰）", main);
        Assert.Contains("FenXiangBtn pos=(60, -860, 0) UISprite.spriteName=分享（灰）", main);
        Assert.Contains("DianBtn pos=(180, -860, 0) UISprite.spriteName=shop_gray", main);
        // 换装 closes all UI; the phone closing its fitting UI opens MainUI again
        Assert.DoesNotContain("MainUI", s[8]);
        Assert.Contains("MainUI(Clone)", s[10]);
        // 店 and 卸装 with nothing worn: the message, nothing to the phone
        Assert.Contains("Label UILabel.text=\"请穿好衣服哦！\"", s[12]);
        Assert.Single(s[15].Split("MsgItem").Skip(1)); // the message of 店 has gone; this one is from 卸装
        Assert.Contains("Label UILabel.text=\"请穿好衣服哦！\"", s[15]);
        string[] phone = string.Join("\n", s).Split('\n').Where(l => l.StartsWith("phone: ")).Select(l => l.Trim()).ToArray();
        Assert.Equal(new[] { "phone: UnityGetUserByPhone()", "phone: UnityCallPhoneInitOver()",
            "phone: MainUIReturnBtnOnClick()", "phone: UnityOpenPhoneFittingUI()" }, phone);
        // GlobeData's Role values are the user's (the role screen shows them); the four figure presets parsed
        foreach (string cm in new[] { "165cm", "88cm", "70cm", "95cm" }) Assert.Contains($"right UILabel.text=\"{cm}\"", s[18]);
        for (int i = 1; i <= 4; i++) Assert.Contains($"Sprite UISprite.spriteName=figure_0{i}", s[19]);
    }

    [Fact]
    public void StartupWithoutUserOrPartOfAFigureKeepsTheBaseForWhatIsMissing()
    {
        string[] s = Sections(PlayerRun.Run("--scene LoadScene", "wait 1\ndump Role\nclick RolePropertyBtn\ndump Accurate\n"));
        Assert.Contains("phone: UnityGetUserByPhone()", s[1]);
        Assert.DoesNotContain("开始读取身材数据", s[1]);
        Assert.Contains("phone: UnityCallPhoneInitOver()", s[1]); // loading still reached 9 of 9
        Assert.Contains("跳转MainScene", s[1]);
        Assert.Contains("Role rot=(-0, 180, -0)\n", s[2]);
        foreach (string cm in new[] { "170cm", "90cm", "70cm", "95cm" }) Assert.Contains($"right UILabel.text=\"{cm}\"", s[4]);
        // a stored figure with only height and hip: those two read, the others at their base
        string file = System.IO.Path.GetTempFileName();
        System.IO.File.WriteAllText(file, "{\"u002\":{\"height\":160,\"hip\":100}}");
        Environment.SetEnvironmentVariable("STUB_FIGURES_FILE", file);
        try { s = Sections(PlayerRun.Run("--scene LoadScene --user u002", "wait 1\nclick RolePropertyBtn\ndump Accurate\n")); }
        finally { Environment.SetEnvironmentVariable("STUB_FIGURES_FILE", null); System.IO.File.Delete(file); }
        foreach (string cm in new[] { "160cm", "90cm", "70cm", "100cm" }) Assert.Contains($"right UILabel.text=\"{cm}\"", s[3]);
    }

    [Fact]
    public void AnalyticDataReadsEachEntryAndLastSkuWins()
    {
        var list = TSingleton<ConfigManager>.Instance.AnalyticData(@" {""data"":[
 {""productId"":""p1"",""mainImg"":""m1"",""sku"":[
   {""imgUrl"":""i1"",""texture"":""t1"",""model"":null},
   {""imgUrl"":null,""texture"":""t2"",""model"":""o2""}],
  ""position"":[1,2.5,3],""rotation"":[-79.5,270,180],""scale"":[1,1.5,0.5,9]},
 {""productId"":null,""mainImg"":""m2"",""sku"":null,""position"":[],""rotation"":null,""scale"":[]},
 {""mainImg"":""m3"",""sku"":[{""texture"":""t3""}]}]} ");
        Assert.Equal(3, list.Count);
        Config a = list[0], b = list[1], c = list[2];
        Assert.Equal(("p1", "m1", "i1", "t2", "o2"), (a.productId, a.mainImg, a.imgUrl, a.texture, a.model));
        Assert.Equal(new Vector3(1, 2.5f, 3), a.position);
        Assert.Equal(new Vector3(-79.5f, 270, 180), a.rotation);
        Assert.Equal(new Vector3(1, 1.5f, 0.5f), a.scale);
        Assert.Equal(("m2", null, null), (b.mainImg, b.productId, b.imgUrl));
        Assert.Equal(Vector3.zero, b.position);
        // optional keys left out are read as absent, like null ones
        Assert.Equal(("m3", "t3", null, null, null), (c.mainImg, c.texture, c.productId, c.imgUrl, c.model));
        Assert.Equal((Vector3.zero, Vector3.zero, Vector3.zero), (c.position, c.rotation, c.scale));
        Assert.Empty(TSingleton<ConfigManager>.Instance.AnalyticData("{\"data\":[]}"));
    }

    [Fact]
    public void LoadPercentageIsWholeStepsOfNineAndTheNinthStartsTheModules()
    {
        Engine.Reset();
        var go = new GameObject("LoadUI");
        Engine.BeginBatch();
        LoadUI ui = go.AddComponent<LoadUI>();
        ui.LoadLabel = go.AddComponent<UILabel>();
        ui.LoadingSlider = go.AddComponent<UISlider>();
        Engine.EndBatch();
        Assert.Equal("0%", ui.LoadLabel.text);
        FieldInfo done = typeof(LoadUI).GetField("alreadyOverDataCount", BindingFlags.Instance | BindingFlags.NonPublic);
        done.SetValue(ui, 4);
        ui.LoadAllDataIsOver("x");
        Assert.Equal(("44%", 0.44f), (ui.LoadLabel.text, ui.LoadingSlider.value));
        done.SetValue(ui, 8);
        ui.LoadAllDataIsOver("x");
        Assert.Equal(("88%", 0.88f), (ui.LoadLabel.text, ui.LoadingSlider.value));
        // the ninth step shows 100% and goes on to set up the modules (which need the scene's BaseMesh)
        done.SetValue(ui, 9);
        Assert.Throws<NullReferenceException>(() => ui.LoadAllDataIsOver("x"));
        Assert.Equal(("100%", 1f), (ui.LoadLabel.text, ui.LoadingSlider.value));
        Engine.Reset();
    }

    // In-process start-up against a small server of the test's own: the scene config's address is looked up, its
    // first fetch fails, and the figure store answers code 500 for the user; the holder object comes a few frames late.
    [Fact]
    public void StartupWaitsForTheHolderAndGetsPastAFailedSceneConfigAndAFigureCode500()
    {
        string config = File.ReadAllText(Path.Combine(Root(), "stubs", "Server", "data", "SceneConfig.json")), sceneUrl = GlobeData.SceneConfigUrl, serverUrl = GlobeData.ServerUrl;
        int configFetches = 0, port = 0;
        var http = Serve((path, n) => path switch
        {
            "/scene/config" => (200, $"{{\"code\":\"200\",\"path\":\"http://127.0.0.1:{port}/SceneConfig.json\"}}"),
            "/SceneConfig.json" => ++configFetches == 1 ? (503, "") : (200, config),
            "/u/getFigureData/v1.0/u001" => (200, "{\"code\":\"500\"}"),
            _ => (404, ""),
        }, out port);
        try
        {
            InApp("u001", dir =>
            {
                GlobeData.SceneConfigUrl = $"http://127.0.0.1:{port}/scene/config";
                GlobeData.ServerUrl = $"http://127.0.0.1:{port}/";
                GlobeData.UserShenGao = GlobeData.BaseRoleShenGao;
                SceneManager.LoadSceneNow("LoadScene");
                GameObject holder = GameObject.Find("DontDestoryObject");
                holder.name = "NotYet";
                Frames(5);
                // no holder yet: LoadScene waits, frame after frame, and loading has not begun
                Assert.Null(GlobeData.DontDestroyObject);
                Assert.Empty(Phone.Calls);
                holder.name = "DontDestoryObject";
                Frames(120);
                Assert.Same(holder, GlobeData.DontDestroyObject);
                // the scene config came on the second fetch, through the lookup again; the figure step counted with the base figure
                Assert.Equal(2, configFetches);
                Assert.Equal(new[] { "bg01", "bg02", "scene_01" }, TSingleton<ConfigManager>.Instance.Scene.GetAll().Select(c => c.productId).Where(id => id != null));
                Assert.Equal(GlobeData.BaseRoleShenGao, GlobeData.UserShenGao);
                Assert.Equal(new[] { "UnityGetUserByPhone()", "UnityCallPhoneInitOver()" }, Phone.Calls);
                Assert.NotNull(GameObject.Find("MainUI(Clone)"));
            });
        }
        finally { http.Close(); GlobeData.SceneConfigUrl = sceneUrl; GlobeData.ServerUrl = serverUrl; }
    }
}
