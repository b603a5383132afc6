/*
 * Tests of the role screen in two styles. The first test drives a separate player run with a
 * script of waits, clicks, sends, sets, drags and dumps, then checks the output section by
 * section. It runs the player twice, so the stub figure store's temp file carries the saved figure
 * from one run into the next. The other tests build small scenes in process through Engine and
 * check the precise-figure panel, head removal and downloading hair.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static PlayerRun;

// The role screen (形象设置): hair, face, skin, precise figure, figure presets, Enter and Exit.
public class RoleScreenTests
{
    /// <summary>
    /// Each path opens with a double quote so a script line can name a path with spaces; each use
    /// closes it with "", which the verbatim string turns into one quote.
    /// </summary>
    const string P = "\"DontDestoryObject/UI Root/Camera/SetHeadUI(Clone)", G = P + "/Scroll View/Grid", A = P + "/Accurate";

    [Fact]
    public void RoleScreenChangesLookAndFigureThenSavesIt()
    {
        // A fresh GUID in "N" form gives every run its own figure file.
        string file = Path.Combine(Path.GetTempPath(), "j7-figures-" + Guid.NewGuid().ToString("N") + ".json");
        // It is set before both runs, so the second run reads back what the first saved.
        Environment.SetEnvironmentVariable("STUB_FIGURES_FILE", file);
        // The finally block clears the variable and deletes the file even when an assertion fails.
        try
        {
            // Section k holds the output of the k-th script line, counting from 1, so adding or
            // removing a line shifts every index after it.
            string[] s = Sections(PlayerRun.Run("--scene LoadScene --user u001", $@"wait 5
send ExternalInteraction PhoneCallUnityDress {Top}
wait 2
click RolePropertyBtn
wait 1
dump {G}""
click {G}/HeadItem(Clone)#2""
dump RoleHairPos
click SkinBtn
wait 1
dump {G}""
click {G}/HeadItem(Clone)#2""
dump body
wait 4
dump body
click FaceBtn
wait 1
click {G}/HeadItem(Clone)#2""
dump HeadPos
click AccurateBtn
wait 1
dump {A}""
click {A}/ShenGaoSlider/Reduce""
click {A}/XiongWeiSlider/Reduce""
dump {A}""
dump Role
dump BaseMesh
set {A}/ShenGaoSlider"" UISlider.value 0.99
click {A}/ShenGaoSlider/Reduce""
click {A}/ShenGaoSlider/Reduce""
set {A}/YaoWeiSlider"" UISlider.value 0
drag {A}/YaoWeiSlider"" 0 0
click {A}/YaoWeiSlider/Increase""
dump {A}""
dump Role
dump BaseMesh
click ExitBtn
frames 2
dump Role
dump BaseMesh
click RolePropertyBtn
wait 1
click IntelligenceBtn
wait 1
dump {P}/Intelligence/Grid""
click {P}/Intelligence/Grid/FigureItem(Clone)#3""
dump BaseMesh
click EnterBtn
frames 2
dump Equip
dump ""DontDestoryObject/UI Root/Camera""
click RolePropertyBtn
wait 1
click HairBtn
wait 1
dump {G}""
"));
            // hair: five configs and five placeholders, the saved one selected; a click swaps the hair
            Assert.Equal(10, s[6].Split("HeadItem(Clone)").Length - 1);
            Assert.Equal(5, s[6].Split("mainTexture=SkinToBeDevelope").Length - 1);
            // The texture line runs straight into SelectIcon only under the selected item.
            Assert.Contains("mainTexture=hair_05\n    SelectIcon", s[6]);
            // The swapped-in hair carries exactly this position, rotation and scale.
            Assert.Contains("  hair_02(Clone) pos=(1.49, 0.283, 0) rot=(280.494, 270, 180) scale=(1, 1.037, 0.962)", s[8]);
            Assert.DoesNotContain("hair_05_new", s[8]);
            // skin: three skins; a choice sets every texture and stops the carousel
            Assert.Contains("mainTexture=icon_03", s[11]);
            // s[12] is what the skin click printed; s[14], the four-second wait, must print no
            // RoleTex loads.
            Assert.Contains("RoleTex/head_03", s[12]);
            Assert.Contains("textures=[shenti_03,sizhi_03,shoujiao_03]", s[13]);
            Assert.DoesNotContain("RoleTex/", s[14]);
            Assert.Contains("textures=[shenti_03,sizhi_03,shoujiao_03]", s[15]);
            // face: new head under HeadPos with the face texture in the chosen skin colour
            Assert.Equal("dump HeadPos\nHeadPos pos=(0, 1.5, 0)\n  head_fanbingbing Animation.playing=idle\n    head_fanbingbing_mesh SkinnedMeshRenderer.textures=[fanbingbing_03]", s[19]);
            // precise: current cm, one-cm steps, height scale, blend pairs on model and BaseMesh, clamping, drag
            foreach (string cm in new[] { "165cm", "88cm", "70cm", "95cm" }) Assert.Contains($"\"{cm}\"", s[22]);
            // Reduce raises a value by one cm, so 165 goes to 166 and 88 to 89.
            Assert.Contains("\"166cm\"", s[25]); Assert.Contains("\"89cm\"", s[25]);
            // 166/170 ≈ 0.976 is the height scale.
            Assert.Contains("Role rot=(-0, 180, -0) scale=(0.976, 0.976, 0.976)", s[26]);
            // The same weight sits on the model and on BaseMesh (s[27]).
            Assert.Contains("blend.BS胖=4.167", s[26]); Assert.Contains("blend.BS胖=4.167", s[27]);
            // The height is set to 0.99 and then stepped up twice, but it stays clamped at 1
            // (190cm). The waist is set to 0 and stepped down, and it stays at its minimum, 55cm.
            Assert.Contains("UISlider.value=1\n", s[34]); Assert.Contains("\"190cm\"", s[34]); Assert.Contains("\"55cm\"", s[34]);
            // 190/170 ≈ 1.118.
            Assert.Contains("scale=(1.118, 1.118, 1.118)", s[35]);
            // The trailing space stops a weight such as 50.5 from matching.
            Assert.Contains("blend.BS健美=50 ", s[35]); Assert.DoesNotContain("BS肥胖", s[35]);
            Assert.Contains("blend.BS健美=50 ", s[36]);
            // Exit: the figure on entry, clothes kept
            Assert.Contains("scale=(0.971, 0.971, 0.971)", s[39]); Assert.Contains("top01(Clone)", s[39]);
            // Exit restores 165/170 ≈ 0.971 and the blends held on entry, while top01 stays worn.
            Assert.Contains("blend.BS肥胖=5.303 blend.BSshaofei低臀=7.197 blend.BS胖=1.667", s[39]);
            Assert.Contains("BaseMesh blend.BS肥胖=5.303 blend.BSshaofei低臀=7.197 blend.BS胖=1.667", s[40]);
            // presets laid out in a row; one applies its figure
            foreach (int x in new[] { 200, 400, 600 }) Assert.Contains($"FigureItem(Clone) pos=({x}, 0, 0)", s[45]);
            // s[45] lists the presets; figure_04 is the fourth one's sprite.
            Assert.Contains("Sprite UISprite.spriteName=figure_04", s[45]);
            Assert.Contains("BaseMesh blend.BS肥胖=31.061 blend.BSshaofei低臀=25.227 blend.BS胖=32.576", s[47]);
            // Enter: saved for the user, clothes off, MainUI; the chosen hair stays selected
            Assert.Contains("u/saveFigureData/v1.0/u001/165/100/80/102\n{\"code\":\"200\"}保存身材数据！", s[48]);
            // s[48] is Enter's save request for u001 with the third preset's 165/100/80/102. Equip
            // (s[50]) no longer holds top01.
            Assert.DoesNotContain("top01", s[50]);
            Assert.Contains("MainUI(Clone)", s[51]); Assert.DoesNotContain("SetHeadUI", s[51]);
            Assert.Contains("mainTexture=hair_02\n    SelectIcon", s[56]);

            // the next start-up reads the saved figure back; a cm more on the presets' height slider keeps the proportions
            s = Sections(PlayerRun.Run("--scene LoadScene --user u001", $"wait 5\ndump BaseMesh\nclick RolePropertyBtn\nwait 1\nclick IntelligenceBtn\nwait 1\nclick {P}/Intelligence/ShenGaoSlider/Reduce\"\nclick EnterBtn\n"));
            // The stub answers with the figure saved in the first run, read from the same file.
            Assert.Contains("{\"code\":\"200\",\"data\":{\"height\":165,\"chest\":100,\"waist\":80,\"hip\":102}}", s[1]);
            Assert.Contains("BaseMesh blend.BS肥胖=31.061 blend.BSshaofei低臀=25.227 blend.BS胖=32.576", s[2]);
            // One cm more on the height scales each girth by 166/165: 100 → 100.606064, 80 →
            // 80.48485, 102 → 102.61819.
            Assert.Contains("u/saveFigureData/v1.0/u001/166/100.606064/80.48485/102.61819", s[8]);
        }
        finally { Environment.SetEnvironmentVariable("STUB_FIGURES_FILE", null); File.Delete(file); }
    }

    /// <summary>
    /// S adds only a UISprite to each button, so the UIEventListener this fetches must already be
    /// on that child by the time of the click.
    /// </summary>
    static void Click(UISlider s, string button) => Engine.Send(s.transform.Find(button).GetComponent<UIEventListener>(), "OnClick");
    /// <summary>
    /// The "right" label is the slider's cm readout.
    /// </summary>
    static string Cm(UISlider s) => s.transform.Find("right").GetComponent<UILabel>().text;

    [Fact]
    public void PreciseFigureStepsClampScaleAndBlend()
    {
        Engine.Reset();
        // These are set before the panel exists because it takes them as its starting figure,
        // which ResetFigure later restores.
        GlobeData.RoleShenGao = 170; GlobeData.RoleXiongWei = 90; GlobeData.RoleYaoWei = 70; GlobeData.RoleTunWei = 95;
        GlobeData.RoleXiongWeiMax = 110; GlobeData.RoleXiongWeiMin = 70; GlobeData.RoleYaoWeiMax = 90; GlobeData.RoleYaoWeiMin = 50;
        GlobeData.RoleTunWeiMax = 115; GlobeData.RoleTunWeiMin = 75;
        // BaseMesh exists before the batch, so the weights mirrored onto it can be checked.
        GlobeData.BaseMesh = Go("BaseMesh").AddComponent<SkinnedMeshRenderer>();
        Engine.BeginBatch();
        var role = Go("Role").AddComponent<Role>(); role.SpinSMR = role.gameObject.AddComponent<SkinnedMeshRenderer>();
        var ui = Go("Accurate").AddComponent<AccurateUI>();
        UISlider S(string n)
        {
            var sl = Go(n, ui.transform).AddComponent<UISlider>();
            Go("Increase", sl.transform).AddComponent<UISprite>(); Go("Reduce", sl.transform).AddComponent<UISprite>(); Go("right", sl.transform).AddComponent<UILabel>();
            return sl;
        }
        UISlider h = ui.ShenGaoSlider = S("h"), c = ui.XiongWeiSlider = S("c"), w = ui.YaoWeiSlider = S("w"), hip = ui.TunWeiSlider = S("hip");
        Engine.EndBatch();
        // The panel has read the figure by the end of the batch. Each value sits mid-range (170 in
        // 150..190, 90 in 70..110, 70 in 50..90, 95 in 75..115), which gives 0.5.
        Assert.All(new[] { h, c, w, hip }, sl => Assert.Equal(0.5f, sl.value, 4));
        Assert.Equal(new[] { "170cm", "90cm", "70cm", "95cm" }, new[] { h, c, w, hip }.Select(Cm));
        // The same weight must be on the role's mesh and on BaseMesh, to two decimals.
        void Blend(int i, float v) { Assert.Equal(v, role.SpinSMR.GetBlendShapeWeight(i), 2); Assert.Equal(v, GlobeData.BaseMesh.GetBlendShapeWeight(i), 2); }

        Click(h, "Reduce"); // "Reduce" is the + button: one cm up, model scaled, girth ranges rescaled
        // 171/170 ≈ 1.00588.
        Assert.Equal("171cm", Cm(h)); Assert.Equal(171f / 170, role.transform.localScale.y, 4);
        // Both the maximum and the current chest scale by 171/170: 110 → 110.647.
        Assert.Equal(110f * 171 / 170, GlobeData.RoleXiongWeiMax, 3); Assert.Equal(90f * 171 / 170, GlobeData.RoleXiongWei, 3);
        // 0.99 plus one 0.025 step would pass 1, so the value is clamped.
        h.value = 0.99f; Click(h, "Reduce"); Assert.Equal(1f, h.value); Assert.Equal("190cm", Cm(h));
        // 0.01 minus a step clamps at 0, which is 150cm, and the scale becomes 150/170 ≈ 0.882.
        h.value = 0.01f; Click(h, "Increase"); Assert.Equal(0f, h.value); Assert.Equal("150cm", Cm(h));
        Assert.Equal(150f / 170, role.transform.localScale.x, 4);

        Click(c, "Reduce"); Blend(15, 2.5f); Blend(14, 0); // 1 cm of 40 on the slider = 2.5 weight
        // The chest range is now 61.76..97.06 (70 and 110 times 150/170). The slider moves from
        // 0.5 to 0.525, so the chest is 61.76 + 35.29 × 0.525 ≈ 80.29.
        Assert.Equal((110f - 70) * 150 / 170 * 0.525f + 70f * 150 / 170, GlobeData.RoleXiongWei, 3);
        // Each blend pair splits at the midpoint, with weight |value − 0.5| × 100: 0.475 puts 2.5
        // on 14 and clears 15.
        Click(c, "Increase"); Click(c, "Increase"); Blend(14, 2.5f); Blend(15, 0);
        Click(hip, "Reduce"); Blend(3, 2.5f); Blend(2, 0);
        // A drag with a zero delta still applies the slider's current value.
        w.value = 0.2f; Engine.Send(w.GetComponent<UIEventListener>(), "OnDrag", Vector2.zero, true);
        // 0.2 gives |0.2 − 0.5| × 100 = 30, and the waist becomes 40 × 150/170 × 0.2 + 50 ×
        // 150/170 ≈ 51.18.
        Blend(0, 30); Blend(1, 0); Assert.Equal((90f - 50) * 150 / 170 * 0.2f + 50f * 150 / 170, GlobeData.RoleYaoWei, 3);
        // Stepping down from 0 stays at 0, which gives the full weight of 50.
        w.value = 0f; Click(w, "Increase"); Assert.Equal(0f, w.value); Blend(0, 50);

        ui.ResetFigure(); // back to the figure of the panel's creation
        // At creation the scale was one, and every blend was zero.
        Assert.Equal(Vector3.one, role.transform.localScale);
        foreach (int i in new[] { 0, 1, 2, 3, 14, 15 }) Blend(i, 0);
        Assert.Equal(170f, GlobeData.RoleShenGao); Assert.Equal(110f, GlobeData.RoleXiongWeiMax);
    }

    [Fact]
    public void RemovingTheHeadEmptiesItsAnchor()
    {
        Engine.Reset();
        var role = Go("Role").AddComponent<Role>();
        role.HeadPos = Go("HeadPos", role.transform).transform;
        for (int i = 0; i < 3; i++) Go("head" + i, role.HeadPos);
        // The heads go in the same call, without stepping a frame.
        TSingleton<HeadManager>.Instance.RemoveImmediateHead();
        Assert.Equal(0, role.HeadPos.childCount);
        // The reset keeps this role from reaching later tests.
        Engine.Reset();
    }

    [Fact]
    public void HairNotLocalIsDownloadedAsABundle()
    {
        Engine.Reset();
        // The old WWW_HOSTS value is kept and restored in the finally block.
        string keep = Environment.GetEnvironmentVariable("WWW_HOSTS");
        try
        {
            // Requests to the config's host go to the local stub server on the port Start returns.
            Environment.SetEnvironmentVariable("WWW_HOSTS", "server.example:8271=127.0.0.1:" + StubServer.StubHost.Start(Path.Combine(Root(), "stubs/Server/data")));
            Engine.BeginBatch();
            Go("Camera", Go("UI Root").AddComponent<UIRoot>().transform).AddComponent<Camera>();
            var loading = Go("LoadingUI").AddComponent<LoadingUI>(); loading.Icon = loading.gameObject.AddComponent<UISprite>();
            Go("ExternalInteraction").AddComponent<ExternalInteraction>();
            var role = Go("Role").AddComponent<Role>(); role.gameObject.AddComponent<TouchHandle>();
            // A hair already in place lets the test see it replaced: a single child,
            // hair_08(Clone).
            role.RoleHairPos = Go("RoleHairPos", role.transform).transform; Go("hair_05_new", role.RoleHairPos);
            var equip = Go("Equip", role.transform); for (int i = 0; i < 6; i++) Go("Equip" + i, equip.transform);
            var dm = Go("DressManager").AddComponent<DressManager>();
            Engine.EndBatch();
            Engine.Step();
            var cfg = new Config { DataType = "网络", model = "http://server.example:8271/hair/hair_08.json",
                position = new Vector3(1, 2, 3), rotation = new Vector3(0, 90, 0), scale = new Vector3(2, 2, 2) };
            dm.SetHair(cfg);
            // Three frames are enough to download and place the hair, and by then the loading UI
            // is hidden.
            for (int i = 0; i < 3; i++) Engine.Step();
            Assert.False(loading.gameObject.activeSelf);
            Transform hair = role.RoleHairPos.GetChild(0);
            Assert.Equal(1, role.RoleHairPos.childCount); Assert.Equal("hair_08(Clone)", hair.name);
            Assert.Equal(cfg.position, hair.localPosition); Assert.Equal(cfg.scale, hair.localScale);
            // Only y is compared, to three places, since angles read back through a rotation may
            // differ slightly.
            Assert.Equal(90f, hair.localEulerAngles.y, 3);
            Assert.Equal("Sun/Shader/Hair_01_D", hair.GetComponent<MeshRenderer>().material.shader.name);
        }
        finally { Environment.SetEnvironmentVariable("WWW_HOSTS", keep); StubServer.StubHost.Stop(); }
    }
}
