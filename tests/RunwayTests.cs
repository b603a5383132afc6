/*
 * Runs the built player with one command script and checks each command's printed section. The
 * script dresses a top, enters the runway, returns, dresses a skirt and enters again. Then it
 * presses pause, play, restart, photo and return. Sections gives one entry per echoed command. The
 * local helpers Sec and After find the entry to check, and the asserts compare the dumped tree,
 * the get values and the phone calls.
 */
using System.Linq;
using Xunit;
using static PlayerRun;

// Issue 9: the runway (舞台): WalkScene, the runway clip, play/pause/restart/photo/return.
public class RunwayTests
{
    /// <summary>
    /// The second garment, sent through ExternalInteraction after the first runway visit, so the
    /// second entry wears both the top and this skirt.
    /// </summary>
    const string Skirt = @"{""category"":""30"",""subcategory"":""短裙"",""skuId"":""sku-skirt01"",""dealPrice"":""129.00"",""texture"":""http://server.example:8271/cloth/skirt01_tex.json"",""model"":""http://server.example:8271/cloth/skirt01_mesh.json"",""user"":""u001"",""mutex"":"""",""brandId"":""brand02""}";

    [Fact]
    public void WalkWithTopThenTopAndSkirtControlsAndReturn()
    {
        // Every script line is echoed, so s[0] is start-up output and each later entry is one
        // command. The first wait 5 lets loading reach the main screen before dressing.
        string[] s = Sections(PlayerRun.Run("--scene LoadScene --user u001", $@"wait 5
send ExternalInteraction PhoneCallUnityDress {Top}
wait 1
click WuTaiBtn
frames 2
get top01(Clone) AnimEventSendSpin.EquipType
dump Equip4
click FanHuiBtn
frames 2
send ExternalInteraction PhoneCallUnityDress {Skirt}
wait 1
click WuTaiBtn
frames 2
dump
get Model AnimEventSendSpin.EquipType
get Shoes AnimEventSendSpin.EquipType
get head_head AnimEventSendSpin.EquipType
get top01(Clone) AnimEventSendSpin.EquipType
get skirt01(Clone) AnimEventSendSpin.EquipType
get Music AudioSource.isPlaying
get Role TouchHandle.enabled
click TingZhiBtn
get Music AudioSource.time
wait 1
get Music AudioSource.time
dump WalkSceneUI(Clone)
click BoFangBtn
wait 0.5
get Music AudioSource.isPlaying
dump WalkSceneUI(Clone)
click TingZhiBtn
click HuiFuBtn
dump WalkSceneUI(Clone)
get Music AudioSource.isPlaying
click FenXiangBtn
dump ""DontDestoryObject/UI Root/Camera""
click FanHuiBtn
frames 2
dump
get Role TouchHandle.enabled
"));
        // Only the first section starting with cmd is returned, so commands used more than once,
        // such as get top01 or the bare dump, are read with Last or After instead.
        string Sec(string cmd) => s.First(x => x.StartsWith(cmd));
        // Picks the section n commands after the first match of cmd. For example, After("get Music
        // AudioSource.time", 2) skips the wait 1 and reads the second time.
        string After(string cmd, int n) => s[System.Array.FindIndex(s, x => x.StartsWith(cmd)) + n];
        Assert.DoesNotContain("exception:", string.Join("\n", s));
        // top only: its tag, the empty bottom slot passed over
        Assert.Contains("top01(Clone) AnimEventSendSpin.EquipType = 上装", Sec("get top01"));
        // From the first runway entry, with only the top worn, the Equip4 dump lists no cloned
        // garment.
        Assert.DoesNotContain("Clone", Sec("dump Equip4"));
        // entering with top and skirt: UI closed but WalkSceneUI (pause shown, play hidden), role placed, camera at its side
        string walk = Sec("dump\n");
        Assert.DoesNotContain("MainUI", walk);
        Assert.Contains("WalkSceneUI(Clone)\n        TingZhiBtn", walk);
        Assert.DoesNotContain("BoFangBtn", walk);
        Assert.Contains("  Role pos=(0, 0, -10) scale=(0.971, 0.971, 0.971)\n", walk);
        Assert.Contains("      TCamera pos=(-5, 2, 0) rot=(16, 90, 0)", walk);
        foreach (string part in new[] { "Model", "head_head", "top01(Clone)", "skirt01(Clone)", "Shoes" })
            Assert.Contains(part + " Animation.playing=T_Walk02", walk);
        Assert.Contains("= 身体", Sec("get Model"));
        Assert.Contains("= 鞋", Sec("get Shoes"));
        Assert.Contains("= 头", Sec("get head_head"));
        Assert.Contains("= 上装", s.Last(x => x.StartsWith("get top01")));
        Assert.Contains("= 上装", Sec("get skirt01"));
        Assert.Contains("isPlaying = True", Sec("get Music AudioSource.isPlaying"));
        Assert.Contains("enabled = False", Sec("get Role TouchHandle.enabled"));
        // pause: time and music stand still, play shown; play: music on, pause shown
        string t0 = Sec("get Music AudioSource.time").Split(" = ")[1], t1 = After("get Music AudioSource.time", 2).Split(" = ")[1];
        Assert.Equal(t0, t1);
        Assert.Contains("BoFangBtn", Sec("dump WalkSceneUI"));
        Assert.DoesNotContain("TingZhiBtn", Sec("dump WalkSceneUI"));
        // Counted from click BoFangBtn: +1 is wait 0.5, +2 the isPlaying get, +3 the WalkSceneUI
        // dump.
        Assert.Contains("isPlaying = True", After("click BoFangBtn", 2));
        Assert.DoesNotContain("BoFangBtn", After("click BoFangBtn", 3));
        // restart after a pause: pause shown again, the music on again
        Assert.Contains("isPlaying = True", After("click HuiFuBtn", 2));
        // Counted from click HuiFuBtn: +1 is the WalkSceneUI dump, +2 the isPlaying get.
        Assert.Contains("TingZhiBtn", After("click HuiFuBtn", 1));
        Assert.DoesNotContain("BoFangBtn", After("click HuiFuBtn", 1));
        // photo: passed to the phone, WalkSceneUI and the photo shown again
        Assert.Contains("phone: UnityCallPhoneShare(", Sec("click FenXiangBtn"));
        Assert.Contains("OcclusionUI(Clone)", Sec("dump \"DontDestoryObject"));
        Assert.Contains("WalkSceneUI(Clone)", Sec("dump \"DontDestoryObject"));
        // return: main scene, MainUI, idle, clothes on, no camera or music, touch on
        string back = s.Last(x => x.StartsWith("dump\n"));
        Assert.Contains("MainUI(Clone)", back);
        Assert.Contains("Model Animation.playing=idle", back);
        Assert.Contains("tshirt_01 SkinnedMeshRenderer.textures=[top01]", back);
        Assert.Contains("skirt_01 SkinnedMeshRenderer.textures=[skirt01]", back);
        Assert.DoesNotContain("TCamera", back);
        Assert.DoesNotContain("Music", back);
        // The final section is the last get Role TouchHandle.enabled, read after returning.
        Assert.Contains("enabled = True", s.Last());
    }
}
