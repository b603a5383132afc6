using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The web page's fitting room (--scene WebFitting), driven by the page's SendMessage calls.
public class WebFittingTests
{
    const string Script = @"frames 3
send Communicate showSliderUI 未命名_u001
get Role CharactorControl.enabled
set Bust Slider.value 0.9
set UpperBodyLen Slider.value 0.7
frames 2
dump Model/Role
dump Canvas/UISetBodySize/Panel2
send Communicate SetMenuPos -2
wait 2
dump Canvas/UISetBodySize/Panel1
send Communicate UISubmit
get Role CharactorControl.enabled
send Communicate showSliderUI sub1
set Thigh Slider.value 0.1
frames 1
send Communicate UICancel
get Thigh Slider.value
send Communicate setUIShow true
send Communicate UISubmit
send Communicate setPersonParam 175,100,75,98,40,46,90,63,35,34,62,42
send Communicate setPersonParam 175,100,75,98,40,46,90,63,35,34,62,42
dump Canvas/UISetBodySize/Panel1/Height
send Communicate getMutilDressShow [""top01-red""]
send Communicate getMutilDressShow [""dress01-pink""]
send Communicate getMutilDressShow [""heels01-black""]
send Communicate getMutilDressShow [""heels01-black""]
set Communicate Communicate.bodyChanging true
send Communicate getDressByJson {""assetbundle_url"":""http://server.example:8271/web/w-qunzi-s1-131520-131072.json"",""pic_url"":""http://server.example:8271/web/skirt01-red.png""}
frames 3
set Communicate Communicate.bodyChanging false
frames 2
dump Model
send Communicate setPersonParam 170,94,70,92,39,45,92,62,33,33,60,40
send Communicate changeFace {""texture_url"":""http://server.example:8271/web/face1.png""}
dump Model/Role/head
send Communicate changeFace {""texture_url"":""http://server.example:8271/web/face9.png""}
dump Model/Role/head
send Communicate addHairOrGlass [""878215d1681843bdb98d61e2f736edce""]
send Communicate addHairOrGlass [""a701a4c2bb8443fb8f39f4e70b58d513""]
dump Model/Role/Hairs
get hair6Tile GameObject.activeSelf
send Communicate changeLocalBg 2
dump Background
send Communicate shotScreen x
send Communicate getDressByJson {""assetbundle_url"":""http://server.example:8271/web/w-xiezig-heel9-131072-229376.json"",""pic_url"":""http://server.example:8271/web/heels01-black.png""}
send Communicate getDressByJson {""assetbundle_url"":""http://server.example:8271/web/w-xiezig-heel9-131072-229376.json"",""pic_url"":""http://server.example:8271/web/heels01-black.png""}
send Communicate getMutilDressShow [""top01-red""]
send Communicate getMutilDressShow [""heels01-black""]
send Communicate reDress
frames 2
dump Model
send Communicate PlayP
dump Model/Role
send Communicate PlayG
dump Model/Role
send Communicate ExitApp
dump
";

    // The text a command printed: from its echo to the next echo (n-th occurrence).
    static string Part(string o, string cmd, int n = 0)
    {
        int i = -1;
        for (int k = 0; k <= n; k++) i = o.IndexOf("> " + cmd + "\n", i + 1, StringComparison.Ordinal);
        Assert.True(i >= 0, cmd);
        int j = o.IndexOf("\n> ", i + 1, StringComparison.Ordinal);
        return j < 0 ? o.Substring(i) : o.Substring(i, j - i);
    }

    [Fact]
    public void BodySizesGarmentsFaceHairBackgroundShotAnimationsExit()
    {
        string dir = Directory.CreateTempSubdirectory("j10").FullName;
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_PATH", dir);
        string o;
        try { o = PlayerRun.Run("--scene WebFitting", Script).Replace("\r", ""); }
        finally { Environment.SetEnvironmentVariable("UNITY_PERSISTENT_PATH", null); }

        // size panel: role stops turning; sliders reshape body and body0, bones, coupled leg slider, labels
        Assert.Contains("Role CharactorControl.enabled = False", Part(o, "get Role CharactorControl.enabled"));
        string role = Part(o, "dump Model/Role");
        Assert.Contains("body blend.ChestBig=83.35", role);
        Assert.Contains("body0 blend.ChestBig=83.35", role);
        Assert.Contains("Spine pos=(0, 0.008, 0)", role);
        Assert.Contains("L_Thigh scale=(0.942, 1, 1)", role);
        string p2 = Part(o, "dump Canvas/UISetBodySize/Panel2");
        Assert.Contains("LegLength Slider.value=0.3", p2);
        Assert.Contains("\"46cm\"", p2);
        Assert.Contains("Panel1 pos=(-2155.111, 576, 0)", Part(o, "dump Canvas/UISetBodySize/Panel1")); // slid left towards the third panel
        // submit: calculation offsets stored, sizes added for u001, users listed, role turns again
        string sub = Part(o, "send Communicate UISubmit");
        Assert.Contains("BAKEMESH Compete1", sub);
        Assert.Contains("subUser/add", sub);
        Assert.Contains("\"USER_ID\":\"u001\"", sub);
        Assert.Contains("\"ID\":\"sub1\"}]", sub);
        Assert.Contains("enabled = True", Part(o, "get Role CharactorControl.enabled", 1));
        Assert.Contains("Thigh Slider.value = 0.32", Part(o, "get Thigh Slider.value"));
        Assert.Contains("subUser/update/sub1", Part(o, "send Communicate UISubmit", 1));
        // setPersonParam: sliders from the sizes, shape recalculated; the same string again does nothing
        string pp = "send Communicate setPersonParam 175,100,75,98,40,46,90,63,35,34,62,42";
        Assert.Contains("BAKEMESH Compete15", Part(o, pp));
        Assert.Equal($"> {pp}\n", Part(o, pp, 1) + "\n");
        Assert.Contains("Height Slider.value=0.625\n  Label Text.text=\"175cm\"", Part(o, "dump Canvas/UISetBodySize/Panel1/Height"));

        // garments: masks per bundle code; the dress takes the top off; the same shoe again takes it
        // (and its mask) off; the skirt waits for the body, then takes the dress off
        var masks = Regex.Matches(o, @"asstr(\d{36})").Select(m => m.Groups[1].Value.TrimEnd('0')).ToArray();
        Assert.Equal(new[] { "11111001", "", "11100001111", "1110000111100000011", "11100001111", "", "00000000111", "" , // setPersonParam undresses, skirt mask off
            "11111001", "1111100100000000011", "0000000000000000011", "", "11111001", "1111100100000000011" }, masks); // top, shoes; reDress: both off, both on
        Assert.DoesNotContain("实例化模型", Part(o, "frames 3", 1)); // waits while bodyChanging
        string model = Part(o, "dump Model");
        Assert.Contains("  qunzi Animation.playing=", model);
        Assert.Contains("    mesh SkinnedMeshRenderer.textures=[skirt01-red]", model);
        Assert.Contains("      L_Thigh scale=(0.953, 1, 1)", model.Substring(model.IndexOf("qunzi")));
        Assert.DoesNotContain("lianyiqun", model);
        Assert.DoesNotContain("xiezig", model);

        // a garment bundle that fails to download is refused, twice, and later garments still dress;
        // reDress puts every worn garment (shoes too) back on
        string bad = "send Communicate getDressByJson {\"assetbundle_url\":\"http://server.example:8271/web/w-xiezig-heel9-131072-229376.json\",\"pic_url\":\"http://server.example:8271/web/heels01-black.png\"}";
        Assert.Contains("模型下载失败", Part(o, bad, 1));
        Assert.DoesNotContain("exception", Part(o, bad, 1));
        Assert.Contains("实例化模型结束", Part(o, "send Communicate getMutilDressShow [\"top01-red\"]", 1));
        string re = Part(o, "send Communicate reDress");
        Assert.DoesNotContain("等上一个衣服穿完再穿", re);
        Assert.Equal(2, Regex.Matches(re, "实例化模型结束").Count);
        string worn = Part(o, "dump Model", 1);
        Assert.Contains("    mesh SkinnedMeshRenderer.textures=[top01-red]", worn);
        Assert.Contains("    mesh SkinnedMeshRenderer.textures=[heels01-black]", worn);

        // face (base face on a 404), hair 6 with its tile, glasses on, background 2, screenshot, clips, exit
        Assert.Contains("textures=[face1]", Part(o, "dump Model/Role/head"));
        Assert.Contains("textures=[Face0]", Part(o, "dump Model/Role/head", 1));
        Assert.EndsWith("Hairs\n  hair6", Part(o, "dump Model/Role/Hairs"));
        Assert.Contains("= True", Part(o, "get hair6Tile GameObject.activeSelf"));
        Assert.Contains("Background MeshRenderer.textures=[Bg2]", o);
        Assert.True(File.Exists(Path.Combine(dir, "curshare.png")));
        Assert.Contains("  Glass\n", Part(o, "dump Model/Role", 1));
        Assert.Contains("Role Animation.playing=P", Part(o, "dump Model/Role", 1));
        Assert.Contains("Role Animation.playing=G", Part(o, "dump Model/Role", 2));
        Assert.EndsWith("> send Communicate ExitApp\n", o);
        Directory.Delete(dir, true);
    }

    [Fact]
    public void BodyMaskCodesCountPerRegion()
    {
        Engine.Reset();
        var go = new GameObject("c");
        var cm = go.AddComponent<Communicate>();
        cm.body = go.AddComponent<SkinnedMeshRenderer>();
        cm.body.sharedMaterial = new Material(Shader.Find("Body"));
        Material m = cm.body.material;
        // arfa's binary digits after the first give channels 0..16, arfb's (extension dropped) 17..33
        cm.setBodyAlpha("258560", "131072", true);    // top: 0-4, 7
        Assert.Equal("1111100100000000000", string.Concat(Enumerable.Range(0, 19).Select(i => m.GetFloat("_Chn" + i))));
        cm.setBodyAlpha("132092", "229376.json", true); // pants 7-14, shoe codes 17, 18
        cm.setBodyAlpha("258560", "131072", false);   // top off: 7 is still hidden by the pants
        Assert.Equal("0000000111111110011", string.Concat(Enumerable.Range(0, 19).Select(i => m.GetFloat("_Chn" + i))));
        cm.setBodyAlphaOff();
        Assert.Equal(0f, m.GetFloat("_Chn7"));
        cm.setBodyAlpha("131072", "131072", true);    // no new region: the old counts come back
        Assert.Equal(1f, m.GetFloat("_Chn7"));
    }

    [Fact]
    public void ClothVerticesMoveByTheNearestBodyVertexOffset()
    {
        Engine.Reset();
        var ui = new GameObject("u").AddComponent<UISwich>();
        UISwich.ms0Vtx = new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(1, 0, 0) };
        UISwich.vtx2.Clear();
        UISwich.vtx2.Add("1", new Vector3(0.1f, 0.2f, 0));
        UISwich.vtx2.Add("2", new Vector3(5, 5, 5));   // a tie goes to the lower index
        var mesh = new Mesh { vertices = new[] { new Vector3(0.2f, 0, 0), new Vector3(0.9f, 0, 0) } };
        ui.BlendCloth(mesh);
        Assert.Equal(new Vector3(0.2f, 0, 0), mesh.vertices[0]); // nearest is 0: no offset, unchanged
        Assert.True(Vector3.Distance(new Vector3(0.8f, -0.2f, 0), mesh.vertices[1]) < 1e-5f);
        Assert.Equal("0", ui.getNearstPoint(new Vector3(5000, 0, 0))); // nothing within 1000

        // a calculation reply that is no map of offsets: none kept, and the next request may start
        using var calc = PlayerRun.Serve((path, n) => (200, "{\"RESULT\":\"ERROR\"}"), out int port);
        string keep = Environment.GetEnvironmentVariable("WWW_HOSTS");
        try
        {
            Environment.SetEnvironmentVariable("WWW_HOSTS", "calc.example:8271=127.0.0.1:" + port);
            ui.cmc = new GameObject("c").AddComponent<Communicate>();
            ui.body0 = new GameObject("b").AddComponent<SkinnedMeshRenderer>();
            ui.body0.sharedMesh = new Mesh { vertices = new[] { Vector3.zero } };
            ui.StartCoroutine(ui.BakeMes());
            PlayerRun.Frames(2);
        }
        finally { Environment.SetEnvironmentVariable("WWW_HOSTS", keep); }
        Assert.Empty(UISwich.vtx2);
        Assert.False(ui.cmc.bodyChanging);
        Assert.False((bool)typeof(UISwich).GetField("recvingVtx", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(ui));
        UISwich.vtx2.Clear();
    }
}
