using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using T = DressManager.ClothTypeEnum;

// Issue 6: dressing from the phone (PhoneCallUnityDress), undressing and the shop button.
public class DressingTests
{
    const string U = "http://server.example:8271/";

    static string Item(string cat, string sub, string sku, string tex, string model, string brand) =>
        $"send ExternalInteraction PhoneCallUnityDress {{\"category\":\"{cat}\",\"subcategory\":\"{sub}\",\"skuId\":\"{sku}\",\"dealPrice\":\"99.00\"," +
        $"\"texture\":\"{tex}\",\"model\":\"{model}\",\"user\":\"u001\",\"mutex\":\"\"{(brand == null ? "" : $",\"brandId\":\"{brand}\"")}}}\n";
    static string Cloth(string cat, string sub, string name, string brand, string tex = null, string mesh = null) =>
        Item(cat, sub, "sku-" + name, U + "cloth/" + (tex ?? name + "_tex.json"), U + "cloth/" + (mesh ?? name + "_mesh.json"), brand);
    static string Acc(string sub, string file) => Item("60", sub, "sku-" + file, U + $"face/{file}_tex.json", U + $"face/{file}_model.json", "brand03");

    static readonly string Top = Cloth("13", "T恤", "top01", "brand01"), Skirt = Cloth("30", "短裙", "skirt01", "brand02"),
        Dress = Cloth("26", "连衣裙", "dress01", "brand01"), Suit = Item("52", "套装1", "sku-suit01", "", "suit/suit01.json", "brand04");
    const string IsDress = "get Manager DressManager.IsDress\n", Uv3 = "get body SkinnedMeshRenderer.sharedMesh.uv3\n",
        TopVerts = "get tshirt_01 SkinnedMeshRenderer.sharedMesh.vertices\n";
    const string Masked = "(0.5, 1) (0.5, 0.929) (0.5, 0.853) (0.5, 0.853) (-1, 0) (-1, 0) (-1, 0) (-1, 0) (-1, 0) (-1, 0) (-1, 0) (0.35, 0.5)";
    const string BodyUv = "[(0.5, 1) (0.5, 0.929) (0.5, 0.853) (0.5, 0.853) (0.38, 0.765) (0.62, 0.765) (0.5, 0.765) (0.3, 0.824) (0.7, 0.824) (0.5, 0.588) (0.5, 0.588) (0.35, 0.5)";
    const string FileVerts = "[(-0.12, 1.3, 0.14) (0.12, 1.3, 0.14) (-0.2, 1.4, 0.04) (0.2, 1.4, 0.04) (0, 1, 0.11) (0, 1.3, -0.12)]";

    [Fact]
    public void DressRefuseAccessoriesUndressAndShop()
    {
        string script = "wait 5\n" + Uv3 + Top + "frames 2\ndump Role\ndump MainUI(Clone)\nget \"top01(Clone)\" ClothItem.cfg.brandId\n" +
            "get tshirt_01 ClothControl.Level\n" + TopVerts + Uv3 + "get LoadingUI GameObject.activeSelf\nclick DianBtn\n" +  // [2..12]
            Skirt + "click DianBtn\n" + Top + "dump ShowMsgUI\n" + IsDress + Suit + "dump Equip\n" + Skirt + Dress + "dump Equip\n" + // [13..22]
            Item("13", "T恤", "sku-x", "a", "b", null) + IsDress + Item("13", "T恤", "sku-e", U + "cloth/top01_tex.json", "", "b") + IsDress +
            Cloth("13", "T恤", "e1", "b", tex: "missing_tex.json", mesh: "top01_mesh.json") + IsDress +
            Cloth("13", "T恤", "e2", "b", tex: "top01_tex.json", mesh: "missing_mesh.json") + IsDress +
            Item("52", "套装1", "sku-e3", "", "suit/missing.json", "b") + IsDress + "dump ShowMsgUI\ndump Equip\n" +  // [23..34]
            Acc("眼镜", "yanjing01") + Acc("项链", "xianglian01") + Acc("耳环", "erhuan01") + IsDress + "dump \"DontDestoryObject/Role/Model\"\nwait 2\n" + // [35..40]
            Acc("眼镜", "yanjing01") + Acc("项链", "xianglian01") + Acc("耳环", "erhuan01") + "dump ShowMsgUI\ndump \"DontDestoryObject/Role/Model\"\n" + // [41..45]
            "click XieZhuangBtn\nframes 2\ndump Equip\ndump MainUI(Clone)\n" + Uv3 + Skirt + "frames 2\nclick DianBtn\n" + // [46..53]
            "click RolePropertyBtn\nwait 1\nclick AccurateBtn\nwait 1\nclick \"DontDestoryObject/UI Root/Camera/SetHeadUI(Clone)/Accurate/XiongWeiSlider/Reduce\"\n" +
            "click EnterBtn\nframes 2\ndump Equip\n" + Top + TopVerts +  // [54..63]
            Acc("眼镜", "missing") + IsDress + "click DianBtn\n" +  // [64..66]
            Item("52", "套装1", "sku-suit02", U + "cloth/top01_tex.json", U + "suit/suit01.json", "b") + IsDress + "dump Equip\n" + // [67..69]
            Item("70", "包", "sku-bag", "a", "b", "b") + IsDress + Item("52", "套装1", "sku-e4", "", "cloth/top01_tex.json", "b") + IsDress + // [70..73]
            "get LoadingUI GameObject.activeSelf\n";  // [74]
        string[] s = PlayerRun.Sections(PlayerRun.Run("--scene LoadScene --user u001", script));
        // (1) the top: slot 3, ClothItem + ClothControl (its phone101 level), body masked under it, buttons on, sku saved
        Assert.Contains("body SkinnedMeshRenderer.sharedMesh.uv3 = []", s[2]);
        Assert.Contains("server: tried u001 sku-top01", s[3]);
        Assert.Contains("    Equip3\n      top01(Clone) Animation.playing=idle\n        tshirt_01 SkinnedMeshRenderer.textures=[top01]\n    Equip4", s[5]);
        foreach (string b in new[] { "卸装", "分享", "shop" }) Assert.Contains("UISprite.spriteName=" + b + "\n", s[6]);
        Assert.Contains("ClothItem.cfg.brandId = brand01", s[7]);
        Assert.Contains("ClothControl.Level = 10", s[8]);
        Assert.Contains(FileVerts, s[9]); // LerpList is zero until a figure is confirmed on the role screen
        Assert.Contains(Masked, s[10]);   // body vertices 4..10 lie under the top's masks
        Assert.Contains("GameObject.activeSelf = False", s[11]); // the loading mask closed again
        Assert.Contains("phone: MainUIDianBtnOnClick(brand01)", s[12]);
        // (2) skirt to slot 4; with top and skirt the top's brand; the suit replaces both; the dress removes the skirt
        Assert.Contains("index : 4", s[13]);
        Assert.Contains("phone: MainUIDianBtnOnClick(brand01)", s[14]);
        Assert.Contains("UILabel.text=\"请勿重复穿戴！\"", s[16]);
        Assert.Contains("IsDress = True", s[17]);
        Assert.Contains("  Equip3\n    suit01(Clone) Animation.playing=idle\n      suit_01 SkinnedMeshRenderer.textures=[suit01]\n  Equip4\n  Equip5", s[19]);
        Assert.Contains("  Equip3\n    dress01(Clone) Animation.playing=idle\n      dress_01 SkinnedMeshRenderer.textures=[dress01]\n  Equip4\n  Equip5", s[22]);
        // (3) refusals: each with its message, nothing dressed, IsDress true again
        for (int i = 24; i <= 32; i += 2) Assert.Contains("IsDress = True", s[i]);
        foreach (string m in new[] { "no found key:  brandId", "数据错误，请尝试其它服装！", "贴图资源加载失败", "top01_mesh.json贴图加载失败",
            "网格资源加载失败", "missing_mesh.json网格加载失败", "下载错误，请稍后再试！" }) Assert.Contains($"UILabel.text=\"{m}\"", s[33]);
        Assert.Contains("    dress01(Clone)", s[34]);
        string all = string.Join("\n", s);
        Assert.Equal(new[] { "top01", "skirt01", "suit01", "skirt01", "dress01", "skirt01", "top01", "suit02" },
            all.Split('\n').Where(l => l.StartsWith("server: tried u001 sku-")).Select(l => l.Substring(23)));
        // (4) accessories on their anchors with their offsets, off again on a repeat
        Assert.Contains("IsDress = True", s[38]);
        Assert.Contains("ClassesPos pos=(0, 1.5, 0)\n    yanjing01(Clone) pos=(1.44, 0.102, -0.016) rot=(4.014, 270.474, 178.872) MeshRenderer.textures=[yanjing01]", s[39]);
        Assert.Contains("NeckPos pos=(0, 1.45, 0)\n    xianglian01(Clone) pos=(1.358, 0.23, 0) rot=(8.855, 270, 180) MeshRenderer.textures=[xianglian01]", s[39]);
        Assert.Contains("EarringsPos pos=(0, 1.5, 0)\n    erhuan01(Clone) pos=(1.425, 0.27, 0) rot=(10.494, 270, 180) MeshRenderer.textures=[erhuan01]", s[39]);
        foreach (string m in new[] { "卸掉眼镜", "卸掉项链", "卸掉耳环" }) Assert.Contains($"UILabel.text=\"{m}\"", s[44]);
        Assert.DoesNotContain("(Clone)", s[45]);
        // (5) 卸装: slots empty, buttons grey, body uv3 unmasked (its uv); 店 with only a bottom sends its brand
        Assert.DoesNotContain("(Clone)", s[48]);
        foreach (string b in new[] { "卸装（灰）", "分享（灰）", "shop_gray" }) Assert.Contains("UISprite.spriteName=" + b + "\n", s[49]);
        Assert.Contains(BodyUv, s[50]);
        Assert.DoesNotContain("(-1, 0)", s[50]);
        Assert.Contains("phone: MainUIDianBtnOnClick(brand02)", s[53]);
        // a changed figure confirmed with Enter undresses; the next top is moved by LerpList through uv2
        Assert.DoesNotContain("(Clone)", s[61]);
        Assert.NotEqual(FileVerts, s[63].Substring(s[63].IndexOf('[')).Trim());
        // a failed accessory download ends in its own branch: logged, dressing open again, 店 still answers
        Assert.Contains("missing_tex.json", s[64]);
        Assert.Contains("IsDress = True", s[65]);
        Assert.Contains("phone: MainUIDianBtnOnClick(brand01)", s[66]);
        // a suit with its own texture goes to slot 3 in place of all that was worn
        Assert.Contains("IsDress = True", s[68]);
        Assert.Contains("  Equip3\n    suit01(Clone) Animation.playing=idle\n      suit_01_m SkinnedMeshRenderer.textures=[top01]\n  Equip4\n  Equip5", s[69]);
        // a bag loads nothing, and a suit bundle with no model closes the loading mask: dressing open again each time
        Assert.Contains("IsDress = True", s[71]);
        Assert.Contains("NewDress no found assets", s[72]);
        Assert.Contains("IsDress = True", s[73]);
        Assert.Contains("GameObject.activeSelf = False", s[74]);
    }

    [Fact]
    public void ClashAndSlotRules()
    {
        Engine.Reset();
        var dm = new GameObject("dm").AddComponent<DressManager>();
        List<T> coat = dm.GetClothMutexType((int)T.风衣);
        Assert.Contains(T.T恤, coat); Assert.Contains(T.短裙, coat); Assert.Contains(T.连衣裙, coat); Assert.Contains(T.套装1, coat);
        Assert.DoesNotContain(T.牛仔裤, coat); Assert.DoesNotContain(T.风衣, coat);
        Assert.Null(dm.GetClothMutexType(13)); // T恤 has no rule
        Assert.Null(dm.GetClothMutexType(0));
        Assert.Null(dm.GetClothMutexType(99));
        Assert.Equal(new[] { T.半身裙, T.长裙, T.衣裙套装, T.短裙, T.包臀裙, T.百褶裙, T.皮裙, T.吊带裙, T.礼服, T.婚纱, T.套装1, T.套装2 }, dm.GetClothMutexType(26));
        Assert.Equal(new[] { T.风衣, T.大衣, T.连衣裙, T.衣裙套装 }, dm.GetClothMutexType((int)T.短裙));
        List<T> suit = dm.GetClothMutexType((int)T.套装1);
        Assert.Contains(T.套装2, suit); Assert.Contains(T.铅笔裤, suit); Assert.DoesNotContain(T.套装1, suit);
        // slots: tops (and the 吊带裙, 礼服, 婚纱) and suits to 3, bottoms to 4, an unknown category to -1
        MethodInfo pos = typeof(DressManager).GetMethod("GetCorrespondingPosition", BindingFlags.Instance | BindingFlags.NonPublic);
        Assert.Equal(new object[] { 3, 4, 3, 3, 4, 3, 3, -1 }, new[] { "13", "30", "26", "34", "51", "52", "53", "99" }.Select(c => pos.Invoke(dm, new object[] { c })));
        Engine.Reset();
    }

    [Fact]
    public void KeyCheckAndMeshFitting()
    {
        Engine.Reset();
        var ui = new GameObject("ShowMsgUI").AddComponent<ShowMsgUI>();
        ui.MsgItem = new GameObject("MsgItem");
        new GameObject("Label").AddComponent<UILabel>().transform.parent = ui.MsgItem.transform;
        var dm = ui.gameObject.AddComponent<DressManager>();
        MethodInfo parse = typeof(DressManager).GetMethod("GetClothCfgByJson", BindingFlags.Instance | BindingFlags.NonPublic);
        // all nine keys: values as text (numbers too); one missing: null and its message
        var cfg = (ClothCfg)parse.Invoke(dm, new object[] { " {\"category\":13,\"subcategory\":\"T恤\",\"skuId\":\"s\",\"dealPrice\":9.5,\"texture\":\"t\",\"model\":\"m\",\"user\":\"u\",\"mutex\":\"\",\"brandId\":\"b\"} " });
        Assert.Equal(("13", "T恤", "9.5", "m", "b"), (cfg.category, cfg.name, cfg.price, cfg.model, cfg.brandId));
        Assert.Null(parse.Invoke(dm, new object[] { "{\"category\":\"13\",\"subcategory\":\"T恤\",\"skuId\":\"s\",\"dealPrice\":\"9\",\"texture\":\"t\",\"model\":\"m\",\"mutex\":\"\",\"brandId\":\"b\"}" }));
        dm.enabled = false; // no Start (it needs the scene's role); the message's Start shows its text
        Engine.Step();
        Assert.Equal("no found key:  user", ui.GetComponentInChildren<UILabel>().text);
        // SetMesh: vertex i + LerpList[(int)uv2[i].x]
        var mesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.one }, uv2 = new[] { new Vector2(2.9f, 0), new Vector2(0, 0) } };
        var smr = new GameObject("c").AddComponent<SkinnedMeshRenderer>();
        smr.sharedMesh = mesh;
        List<Vector3> keep = GlobeData.LerpList;
        GlobeData.LerpList = new List<Vector3> { new Vector3(0, 0, 1), Vector3.zero, new Vector3(0.5f, 0, 0) };
        dm.SetMesh(smr);
        GlobeData.LerpList = keep;
        Assert.Equal(new[] { new Vector3(0.5f, 0, 0), new Vector3(1, 1, 2) }, mesh.vertices);
        Engine.Reset();
    }
}
