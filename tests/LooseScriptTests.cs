/*
 * Drives the standalone scene scripts in-process rather than through the player process. Most
 * tests start with `Engine.Reset` (the `LoadUINew` and `DressPanel` tests use `ResetAll`, which
 * also clears the singletons), so each begins from an empty engine. Each builds its objects with
 * `Make`, advances time with `Engine.Step` or `Frames`, feeds `Input`, and then asserts on
 * transforms, textures, meshes or logged text. Tests that need files or servers go through
 * `InTmp`, which points an environment variable at a temp folder or stub host and restores it
 * afterwards. Because the engine, `Input` and environment variables are global, the assembly
 * disables parallel test runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static PlayerRun;

// The loose scene scripts from other versions, each built as a scene would and driven from its own entry.
public class LooseScriptTests
{
    // A component on a new object, its fields set before its Awake (as a layout does).
    static T Make<T>(string name, Action<T> set = null) where T : Component
    {
        // `set` must run between `BeginBatch` and `EndBatch`; called after `EndBatch`, it would
        // leave `Awake` reading unset fields.
        Engine.BeginBatch(); var c = new GameObject(name).AddComponent<T>(); set?.Invoke(c); Engine.EndBatch(); return c;
    }
    /// <summary>
    /// For example, `Gos(2)` gives two root objects, `p0` and `p1`, for fields that take a
    /// `GameObject` array.
    /// </summary>
    static GameObject[] Gos(int n) => Enumerable.Range(0, n).Select(i => Go("p" + i)).ToArray();
    /// <summary>
    /// The name lets asserts identify a texture by name as well as by reference.
    /// </summary>
    static Texture2D Tex(string name) => new Texture2D(2, 2) { name = name };
    static SkinnedMeshRenderer Body(string name)
    {
        // The material is set so that the scripts have a `material.mainTexture` to swap.
        var r = Go(name).AddComponent<SkinnedMeshRenderer>(); r.sharedMaterial = new Material(Shader.Find("Standard")); return r;
    }

    [Fact]
    public void CameraZoomGlidesAndPans()
    {
        Engine.Reset();
        var role = Go("role"); role.transform.position = new Vector3(1, 0, 0);
        var cam = Make<CameraZoom>("Camera", z => z.role = role).transform;
        // `far` keeps the starting pose so the second double click can be checked as a return to
        // it.
        var far = cam.position = new Vector3(-0.05f, 1.88f, 6.5f);
        // One step before any input lets the component's start-up run first.
        Engine.Step();
        Input.FeedDoubleClick(); Frames(200);
        Assert.True(Vector3.Distance(cam.position, new Vector3(-0.05f, 1.88f, 2.85f)) <= 0.1f);
        // A 100-pixel vertical drag over two frames lowers the camera's y by 0.05.
        float y = cam.position.y; Input.FeedTouch(new Vector2(0, 100)); Frames(2);
        Assert.Equal(y - 0.05f, cam.position.y, 3);
        Input.FeedTouch(new Vector2(0, -2000)); Frames(2); // pushed above the band, it creeps back
        float high = cam.position.y;
        // After being pushed above 1.88, y must ease back into (1.86, 1.88] within 200 frames, not
        // jump there.
        Frames(200); Assert.True(high > 1.88f && cam.position.y <= 1.88f && cam.position.y > 1.86f);
        Input.FeedDoubleClick(); Frames(200);
        Assert.True(Vector3.Distance(cam.position, far) <= 0.1f);
        // The role, placed at x = 1, has been drawn toward x = 0 by the zoom.
        Assert.True(role.transform.position.x < 0.05f);
    }

    [Fact]
    public void CharactorControlTurnsAndPlays()
    {
        Engine.Reset();
        var cc = Make<CharactorControl>("role");
        var anim = cc.gameObject.AddComponent<Animation>();
        anim.clips = new[] { "stand", "pant", "bag" }.Select(n => new AnimationClip { name = n }).ToArray();
        // Mouse button 1 is the one that turns the role.
        Engine.Step(); Input.FeedMouse(1, new Vector2(30, 0)); Engine.Step();
        Assert.Equal(270f, cc.transform.localEulerAngles.y, 2); // 30 * sensitivityX 15
        Input.FeedTouch(new Vector2(20, 0)); Engine.Step();
        // A touch turns the role the same way: 20 × 15 = 300 more degrees, so 270 − 300 = −30,
        // which reads back as 330.
        Assert.Equal(330f, cc.transform.localEulerAngles.y, 2);
        Input.FeedMouse(0, new Vector2(30, 0)); Engine.Step(); // the left button does not turn it
        Assert.Equal(330f, cc.transform.localEulerAngles.y, 2);
        // With `stand`, `pant` and `bag` clips only, `PlayClothAnim` falls back to `stand` and
        // loops, while `pant` plays once.
        cc.PlayClothAnim(); // no "cloth" clip: stand instead
        Assert.True(anim.IsPlaying("stand")); Assert.Equal(WrapMode.Loop, anim.wrapMode);
        cc.PlayPantAnim(); Assert.True(anim.IsPlaying("pant")); Assert.Equal(WrapMode.Once, anim.wrapMode);
        cc.PlayBagAnim(); Assert.True(anim.IsPlaying("bag"));
        anim.AddClip(new AnimationClip { name = "cloth" }, "cloth");
        cc.PlayClothAnim(); Assert.True(anim.IsPlaying("cloth"));
    }

    [Fact]
    public void CharactorSettingScalesParts()
    {
        Engine.Reset();
        // Every public field is filled by reflection: a `GameObject` field gets one object named
        // after the field, and any other field gets a two-object array.
        var s = Make<CharactorSetting>("setting", c =>
            Array.ForEach(typeof(CharactorSetting).GetFields(), f => f.SetValue(c, f.FieldType == typeof(GameObject) ? Go(f.Name) : Gos(2))));
        // `C` calls a setter with a measurement `v`, then checks every listed part's `localScale`
        // against (x, yz, yz) within 1e-4.
        void C(Action<float> set, float v, float x, float yz, params GameObject[] parts)
        { set(v); Assert.All(parts, p => Assert.True(Vector3.Distance(new Vector3(x, yz, yz), p.transform.localScale) < 1e-4f)); }
        // For example, a height of 180 must give a uniform scale of 0.99.
        C(s.SetPersonHeight, 180, .99f, .99f, s.person);
        C(s.SetPersonBust, 160, 1.968f, 1.968f, s.person_Bust);
        C(s.SetPersonWaist, 50, .8f, .8f, s.person_Waist);
        C(s.SetPersonHips, 60, .9f, .9f, s.person_Hip);
        C(s.SetPersonHead, 25, 1, 1, s.person_Head);
        C(s.SetPersonArmLength, 80, 1, 1, s.person_Arm);
        C(s.SetPersonBigArmWidth, 30, 1, .9f, s.person_BigArm);
        C(s.SetPersonForeArmWidth, 20, 1, .8f, s.person_ForeArm);
        C(s.SetPersonShoulderWidth, 60, 1.5f, 1, s.person_Shoulder);
        C(s.SetPersonThighWidth, 40, 1, .8f, s.person_Thigh);
        C(s.SetPersonShankWidth, 50, 1, 1.3f, s.person_Shank);
        C(s.SetPersonLegLength, 96, .9984f, 1, s.person_Leg);
        C(s.SetPersonUpperBodyWidth, 50, 1, 1.4f, s.person_UpperBody);
        // The expected yz of 1.4 is the value left by the width call on the line above, so these
        // two checks depend on their order.
        C(s.SetPersonUpperBodyLength, 50, 1.045f, 1.4f, s.person_UpperBody);
    }

    [Fact]
    public void ActiveHairSwitches()
    {
        Engine.Reset();
        var root = Go("HairRoot").transform;
        GameObject[] btns = Gos(4), hairs = Enumerable.Range(1, 7).Select(i => Go("hair" + i, root)).ToArray();
        GameObject t6 = Go("tile6", root), t7 = Go("tile7", root), glass = Go("glass");
        void Fields(ActiveHair h) { h.hairs = hairs; h.hair6Tile = t6; h.hair7Tile = t7; h.Glass = glass; h.btnC1 = btns[0]; h.btnO1 = btns[1]; h.btnC2 = btns[2]; h.btnO2 = btns[3]; }
        var ah = Make<ActiveHair>("hair", Fields);
        // At the default screen width, `btnC2` and `btnO2` are shown and `btnC1` and `btnO1` are
        // hidden; a second instance at width 800 reverses this on the same buttons.
        Assert.Equal(new[] { false, false, true, true }, btns.Select(b => b.activeSelf));
        Screen.width = 800; Make<ActiveHair>("narrow", Fields);
        Assert.Equal(new[] { true, true, false, false }, btns.Select(b => b.activeSelf));
        // `SetHair(0)` toggles the glasses on each call, so two calls in a row show that it flips.
        ah.SetHair(0); Assert.False(glass.activeSelf);
        ah.SetHair(0); Assert.True(glass.activeSelf);
        // Selecting hair 3 leaves exactly one of the seven hairs active.
        ah.SetHair(3); Assert.Equal("hair3", hairs.Single(h => h.activeSelf).name);
        Assert.False(t6.activeSelf); Assert.Equal(root, t6.transform.parent);
        // Hair 6 also shows its tile and detaches it from `HairRoot`; choosing hair 7 puts tile 6
        // back, hidden, and detaches tile 7 instead.
        ah.SetHair(6); Assert.True(t6.activeSelf && hairs[5].activeSelf && !hairs[2].activeSelf); Assert.Null(t6.transform.parent);
        ah.SetHair(7); Assert.Equal(root, t6.transform.parent); Assert.False(t6.activeSelf);
        Assert.True(t7.activeSelf); Assert.Null(t7.transform.parent);
    }

    [Fact]
    public void BodyMatChangesSwitchTextures()
    {
        Engine.Reset();
        Texture2D basic = Tex("basic"), cut = Tex("cut");
        var a = Make<BodyMatChange>("a", c => { c.basicTexture = basic; c.CutoffTexture = cut; c.body = Body("bodyA"); });
        // `BodyMatChange` and `bodyMatChange` are two distinct classes that are driven the same
        // way here.
        var b = Make<bodyMatChange>("b", c => { c.basicTexture = basic; c.CutoffTexture = cut; c.body = Body("bodyB"); });
        // Only `b` is checked after the first step; it starts on the basic texture.
        Engine.Step(); Assert.Same(basic, b.body.material.mainTexture);
        foreach (var on in new[] { true, false })
        {
            // `true` selects the cutoff texture and `false` the basic one, on both classes.
            a.ChangeBodyTexture(on); b.ChangeBodyTexture(on); Assert.Same(on ? cut : basic, a.body.material.mainTexture); Assert.Same(on ? cut : basic, b.body.material.mainTexture);
        }
    }

    [Fact]
    public void ChangeFaceDownloadsOrFallsBack()
    {
        Engine.Reset(); var dir = Tmp();
        // A real 4×4 PNG is written, so the download decodes to a texture named after its file.
        var f = Path.Combine(dir, "face7.png"); File.WriteAllBytes(f, new Texture2D(4, 4).EncodeToPNG());
        var basic = Tex("headBasic");
        var cf = Make<ChangeFace>("face", c => { c.headSkin = Body("head"); c.headBasic = basic; });
        cf.StartCoroutine(cf.Change("file://" + f)); Frames(2);
        Assert.Equal("face7", cf.headSkin.material.mainTexture.name);
        // A URL to a missing file makes `Change` put back `headBasic`.
        cf.StartCoroutine(cf.Change("file://" + Path.Combine(dir, "missing.png"))); Frames(2);
        Assert.Same(basic, cf.headSkin.material.mainTexture);
        Directory.Delete(dir, true);
    }

    [Fact]
    public void WindowShellOpensAndCloses()
    {
        Engine.Reset();
        var frames = Enumerable.Range(0, 30).Select(i => Tex("f" + i)).ToList();
        var ws = Make<windowShell>("shell", w => w.shellImag = frames);
        Engine.Step(); Assert.Same(frames[0], ws.imgs);
        // Closing runs the shell frames forward and stops at frame 22.
        ws.CloseShell(true); Frames(300);
        Assert.Equal(22, ws.shellTemp); Assert.Same(frames[22], ws.imgs);
        ws.CloseShell(false); int max = 0;
        // Stepping one frame at a time records the peak, since the final value alone (0) would not
        // show that opening reached frame 29.
        for (int i = 0; i < 300; i++) { Engine.Step(); max = Math.Max(max, ws.shellTemp); }
        Assert.Equal(29, max); Assert.Equal(0, ws.shellTemp); Assert.Same(frames[0], ws.imgs);
    }

    [Fact]
    public void TTTClipsToMarkers()
    {
        Engine.Reset();
        // Vertex 0 lies inside the four markers placed below, and vertices 1 and 2 lie outside
        // them.
        var verts = new[] { new Vector3(-0.3f, -0.3f, 0.5f), new Vector3(3, 0.5f, 2), new Vector3(3, 2, 2) };
        var mesh = new Mesh { vertices = verts, triangles = new[] { 0, 1, 2 } };
        var cube = Go("cube"); cube.transform.localPosition = new Vector3(0, 0.8f, 0);
        var t = Make<TTT>("garment", c => { c.pos = Go("marker"); c.cube1 = cube.transform; c.gameObject.AddComponent<SkinnedMeshRenderer>().sharedMesh = mesh; });
        var cloth = t.gameObject.AddComponent<Cloth>();
        Engine.Step();
        foreach (var p in new[] { new Vector3(-1, -1, 0), new Vector3(1, -1, 0), new Vector3(1, 1, 0), new Vector3(-1, 1, 0) })
        { t.AddPosTF(); t.posTF.Last().localPosition = p; }
        t.UpdatePos();
        // Outside vertices are pulled onto the markers: (3, 0.5, 2) becomes (1, 0.8, 0), taking
        // its y from the cube, and (3, 2, 2) becomes (1, 1, 0). The inside vertex is kept, and
        // clipping disables the `Cloth`.
        Assert.Equal(new[] { verts[0], new Vector3(1, 0.8f, 0), new Vector3(1, 1, 0) }, mesh.vertices);
        Assert.False(cloth.enabled);
        var removed = t.posTF[2]; t.RemovePosTF(removed); // the triangle left clips at once, the marker is gone
        // `removed == null` uses the engine's destroyed-object equality, so it checks that the
        // marker was destroyed and not just unlisted.
        Assert.Equal(3, t.posTF.Count); Assert.True(removed == null);
        // With the (1, 1) marker gone, the mesh is clipped again at once, and vertex 2 now lands
        // on (1, −1, 0).
        Assert.Equal(new Vector3(1, -1, 0), mesh.vertices[2]);
        var markers = t.posTF.ToArray(); t.ClearPosTF();
        Assert.Empty(t.posTF); Assert.True(markers.All(m => m == null));
        // Clearing the markers destroys them and restores the mesh's original vertices.
        Assert.Equal(verts, mesh.vertices);
    }

    [Fact]
    public void LoadAssDressesTheBody()
    {
        Engine.Reset();
        InTmp("WWW_HOSTS", dir =>
        {
            var role = Go("Role"); var body = Go("Body", role.transform);
            var anim = body.AddComponent<Animation>(); anim.clips = new[] { new AnimationClip { name = "Take 001" } };
            // `dc` is the clip the loader must attach, under that name, to the spawned coat.
            Make<loadAss>("loader", l => { l.body = body; l.dc = new AnimationClip(); });
            Frames(3);
            var coat = role.transform.Find("Coat(Clone)");
            Assert.NotNull(coat.GetComponent<Animation>().GetClip("dc"));
            Assert.True(anim.IsPlaying("Take 001"));
            // The bundle ships `Cloth` and both colliders disabled, so these checks show the
            // loader enables them.
            Assert.True(coat.GetComponentInChildren<Cloth>().enabled);
            Assert.All(coat.GetComponentsInChildren<CapsuleCollider>(), c => Assert.True(c.enabled));
        }, dir =>
        {
            // The value callback runs before the body, so the bundle file and the stub server
            // exist before the loader starts; the single quotes are only swapped to double quotes
            // for JSON.
            File.WriteAllText(Path.Combine(dir, "ios-.assetbundle"), "{'assets':[{'name':'Coat','components':[{'type':'Animation'},{'type':'Cloth','m_Enabled':false}," +
                "{'type':'CapsuleCollider','m_Enabled':false},{'type':'CapsuleCollider','m_Enabled':false}]}]}".Replace('\'', '"'));
            return "assetserver.example=127.0.0.1:" + StubServer.StubHost.Start(dir);
        });
    }

    [Fact]
    public void CaptureByCameraWritesThePhoto()
    {
        Engine.Reset();
        InTmp("UNITY_PERSISTENT_PATH", dir =>
        {
            var t = Make<test>("Camera", c => c.gameObject.AddComponent<Camera>());
            // The file name passed in is not used; the capture is read back from `photo.png` in
            // the persistent folder.
            t.StartCoroutine(t.CaptureByCamera(t.GetComponent<Camera>(), new Rect(0, 0, 64, 32), "ignored.png"));
            Frames(2); Assert.True(t.IsPhoto);
            var png = File.ReadAllBytes(Path.Combine(dir, "photo.png"));
            // In a PNG, width and height are big-endian at bytes 16–19 and 20–23, so 64 and 32 are
            // the low bytes at indices 19 and 23.
            Assert.Equal(64, png[19]); Assert.Equal(32, png[23]); // PNG IHDR width and height
        });
    }

    [Fact]
    public void LoadUINewCountsEachStepOnceAndAsksAgainAfterAFailedQuery()
    {
        ResetAll();
        // These two globals are changed inside the test and put back in the `finally` block.
        string sceneUrl = GlobeData.SceneConfigUrl, faceUrl = GlobeData.LineSeverFace;
        // the room config query: an error first, then the file's name
        var room = Serve((path, n) => (n == 0 ? 503 : 200, "{\"data\":{\"value\":\"phone101.json\"}}"), out int roomPort);
        try
        {
            InTmp("WWW_HOSTS", dir =>
            {
                // this version's servers answer the scene config and the room config query directly
                GlobeData.SceneConfigUrl = GlobeData.ServerUrl + "SceneConfig.json"; GlobeData.LineSeverFace = "http://room.example/";
                SceneManager.LoadSceneNow("LoadScene"); UnityEngine.Object.DestroyImmediate(GameObject.Find("LoadScene"));
                // `DontDestoryObject` is kept across the scene change that ends loading, and is
                // also recorded in `GlobeData`.
                UnityEngine.Object.DontDestroyOnLoad(GlobeData.DontDestroyObject = GameObject.Find("DontDestoryObject"));
                var ui = Make<LoadUINew>("LoadUINew", c => { c.transform.SetParent(GameObject.Find("UI Root/Camera").transform, false); c.LoadLabel = c.gameObject.AddComponent<UILabel>(); c.LoadingSlider = c.gameObject.AddComponent<UISlider>(); });
                Frames(60); // the room config query fails once
                Assert.Equal("100%", ui.LoadLabel.text);
                // Despite the retry, the phone hears "init over" only once.
                Assert.Single(Phone.Calls, "UnityCallPhoneInitOver()");
                Assert.Equal(5, TSingleton<ConfigManager>.Instance.Face.GetAll().Count); // the main scene opened after the last step
            }, dir =>
            {
                File.Copy(Path.Combine(Root(), "stubs", "Server", "data", "SceneConfig.json"), Path.Combine(dir, "SceneConfig.json"));
                File.Copy(Path.Combine(Application.dataPath, "assets", "Config", "phone101.json"), Path.Combine(dir, "phone101.json"));
                // Two host mappings: the scene-config server goes to the stub host serving the
                // temp folder, and the room host goes to the test's own server.
                return "server.example:8271=127.0.0.1:" + StubServer.StubHost.Start(dir) + ",room.example=127.0.0.1:" + roomPort;
            });
        }
        finally { room.Close(); GlobeData.SceneConfigUrl = sceneUrl; GlobeData.LineSeverFace = faceUrl; }
    }

    [Fact]
    public void DressPanelOpensThePhoneFittingUI()
    {
        ResetAll();
        var cam = Go("Camera", Go("UI Root").AddComponent<UIRoot>().transform); cam.AddComponent<Camera>();
        // `ExternalInteraction` is created first so the button's phone call has an object to go
        // through.
        Make<ExternalInteraction>("ExternalInteraction");
        var panel = Make<DressPanel>("DressPanel", c => { c.transform.SetParent(cam.transform, false); c.DressBtn = Go("DressBtn", c.transform); c.RefranceBtn = Go("RefranceBtn", c.transform); });
        Engine.Step(); panel.DressBtn.SendMessage("OnClick"); Engine.Step();
        Assert.Equal(new[] { "UnityOpenPhoneFittingUI()" }, Phone.Calls);
        // After the click, the panel has destroyed itself.
        Assert.True(panel == null);
    }

    [Fact]
    public void MainGameReadsDecimalPointsWhateverTheCulture()
    {
        Engine.Reset();
        var mg = Go("MainGame").AddComponent<MainGame>(); var keep = System.Globalization.CultureInfo.CurrentCulture;
        // Under de-DE, the comma is the decimal separator, so the parse must still split on commas
        // and read `.` as the decimal point.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try { Assert.Equal(new[] { -0.26f, 1.43f, 2f }, (float[])typeof(MainGame).GetMethod("StringToFloats", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(mg, new object[] { "-0.26,1.43,2" })); }
        finally { System.Globalization.CultureInfo.CurrentCulture = keep; }
    }

    [Fact]
    public void LogsKeepLastLines()
    {
        Engine.Reset();
        var my = Make<MyLog>("log", l => l.maxLines = 3);
        var dm = Make<DebugMassage>("dbg", l => l.maxLines = 3);
        // Both log classes keep their text in a private static field named `myLog`, which is read
        // through reflection.
        static string Text(Type t) => (string)t.GetField("myLog", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        foreach (var s in new[] { "one", "two", "three", "four" }) Debug.Log(s);
        foreach (var t in new[] { typeof(MyLog), typeof(DebugMassage) })
            Assert.Equal("\n [Log] : two\n [Log] : three\n [Log] : four", Text(t));
        Exception ex;
        try { throw new InvalidOperationException("boom"); } catch (Exception e) { ex = e; Debug.LogException(e); }
        Assert.Equal(ex.StackTrace, my.stack); Assert.Equal(ex.StackTrace, dm.stack);
        foreach (var t in new[] { typeof(MyLog), typeof(DebugMassage) })
            Assert.Equal("\n [Log] : four\n [Exception] : InvalidOperationException: boom\n" + ex.StackTrace, Text(t));
    }

    [Fact]
    public void EscapeQuits()
    {
        Engine.Reset();
        // `MUI` is cleared first so the check at the end proves that `MobileControl` set it.
        MobileControl.MUI = null;
        foreach (var t in new[] { typeof(MobileControl), typeof(Quit) })
        {
            // Resetting for each type clears the previous iteration's quit request.
            Engine.Reset(); new GameObject(t.Name).AddComponent(t);
            Engine.Step(); Assert.False(Engine.QuitRequested);
            Input.FeedKey(KeyCode.Escape); Engine.Step(); Assert.True(Engine.QuitRequested);
        }
        // Besides quitting on Escape, `MobileControl` sets `MUI` to "A" and the cache limit to
        // 50,000,000.
        Assert.Equal("A", MobileControl.MUI); Assert.Equal(50000000, Caching.maximumAvailableDiskSpace);
    }

    [Fact]
    public void LoadingLoadsScene()
    {
        Engine.Reset();
        InTmp("UNITY_DATA_PATH", dir =>
        {
            Directory.CreateDirectory(Path.Combine(dir, "Scenes"));
            // The scene file defines a single root object, `TinyRoot`.
            File.WriteAllText(Path.Combine(dir, "Scenes", "Tiny.json"), "{\"roots\":[{\"name\":\"TinyRoot\"}]}");
            var l = Make<Loading>("loading", c => c.loadName = "Tiny");
            Engine.Step(); Assert.NotNull(GameObject.Find("TinyRoot"));
            // One step loads the scene and destroys the loading object.
            Assert.True(l == null);
        });
    }
}
