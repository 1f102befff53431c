using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using LitJson;
using mygame.framework;
using UnityEngine;
using utils;
using Xunit;

/// <summary>The calls the program offers its own code, and the rules the game rests on.</summary>
public class RuleTests
{
    /// <summary>
    /// Request filter that appends its Priority to a shared log, so a fact can see the order
    /// filters ran in, and then sets the request's cancel flag.
    /// </summary>
    class Filter : IRequestFilter
    {
        public int Priority { get; set; }
        public bool Cancel;
        public List<int> Log;
        void IRequestFilter.Filter(RequestContext context)
        {
            Log.Add(Priority);
            // The flag is overwritten every time, with false as well as true. A cancelling filter
            // therefore only holds if no other filter runs after it, which is why the canceller
            // below has the lowest priority.
            context.Request.IsCanceled = Cancel;
        }
    }

    [Fact]
    public void HttpClient_FiltersRunFromHighestPriorityAndCancelWithoutARequest()
    {
        using (Session s = new Session())
        {
            List<int> log = new List<int>();
            // Registers out of order (2, 5, 1) so that the logged order can only come from sorting
            // by priority.
            foreach (int p in new[] { 2, 5, 1 }) HttpClient.Instance.RegisterFilter(new Filter { Priority = p, Log = log });
            Filter canceller = new Filter { Priority = 0, Log = log, Cancel = true };
            HttpClient.Instance.RegisterFilter(canceller);
            bool called = false;
            HttpClient.JsonAct("ver", null, r => called = true);
            // The filters run from highest to lowest priority, and the priority 0 canceller comes
            // last.
            Assert.Equal(new[] { 5, 2, 1, 0 }, log);
            // The callback still fires for a cancelled request.
            Assert.True(called);
            // No request reached the transport, so nothing is pending.
            Assert.Equal(0, WWW.Pending);

            HttpClient.Instance.Unregister(canceller);
            GameResponse answer = null;
            HttpClient.JsonAct("ver", null, r => answer = r);
            s.Player.Settle();
            Assert.Equal("1.2.2.0", (string)answer.result["version"]);
        }
    }

    /// <summary>Answers each request with the next canned body, and keeps the Cookie headers it got.</summary>
    sealed class RawServer : IDisposable
    {
        /// <summary>
        /// Bound to a fresh loopback port in the constructor and closed in Dispose.
        /// </summary>
        readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// One entry per request served, in arrival order. An entry is null when the request
        /// carried no Cookie header.
        /// </summary>
        public readonly List<string> Cookies = new List<string>();
        public readonly string Url;

        /// <summary>
        /// Each answer fills in one response. The number of answers is exactly the number of
        /// requests the server will accept.
        /// </summary>
        public RawServer(params Action<HttpListenerResponse>[] answers)
        {
            Url = "http://127.0.0.1:" + GameServer.FreePort() + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            // Serves the requests one at a time on a background thread, so the test thread can
            // keep issuing them. The thread is marked as background so it cannot keep the process
            // alive.
            new Thread(() =>
            {
                foreach (Action<HttpListenerResponse> answer in answers)
                {
                    HttpListenerContext c = listener.GetContext();
                    Cookies.Add(c.Request.Headers["Cookie"]);
                    answer(c.Response);
                    // Closing the response ends the body, so the client can finish reading and the
                    // loop can wait for the next request.
                    c.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Stops the listener. Any requests the answers were meant for but never arrived are then
        /// no longer waited on.
        /// </summary>
        public void Dispose() { listener.Close(); }
    }

    [Fact]
    public void HttpClient_ReadsGzipKeepsTheCookieAndSurvivesABodyThatIsNotJson()
    {
        using (Session s = new Session())
        using (RawServer raw = new RawServer(
            r =>
            {
                r.Headers.Add("Set-Cookie", "sid=42; path=/");
                r.Headers.Add("Content-Encoding", "gzip");
                // leaveOpen is true, so disposing the GZipStream writes the gzip trailer without
                // closing the output stream. Response.Close in the serving loop closes it
                // afterwards.
                using (GZipStream zip = new GZipStream(r.OutputStream, CompressionMode.Compress, true))
                    zip.Write(Encoding.UTF8.GetBytes("{\"status\":1,\"result\":{\"n\":7}}"));
            },
            r => r.OutputStream.Write(Encoding.UTF8.GetBytes("Server Error"))))
        {
            List<GameResponse> answers = new List<GameResponse>();
            // The first request sends no form. It gets the gzip body together with the cookie.
            HttpClient.json(raw.Url + "a", null, answers.Add);
            s.Player.Settle();
            WWWForm form = new WWWForm();
            form.AddField("k", 1);
            // The second request carries a form, and its answer is the plain text "Server Error",
            // which is not JSON.
            HttpClient.json(raw.Url + "b", form, answers.Add);
            s.Player.Settle();

            Assert.Equal(7, (int)answers[0].result["n"]);
            Assert.False(answers[0].IsError);
            // The first request had no cookie. The second sent back the sid cookie that the first
            // response set.
            Assert.Equal(new string[] { null, "sid=42" }, raw.Cookies);
            Assert.True(answers[1].IsError);
            // A body that is not JSON yields an error response, and the raw text is logged rather
            // than thrown.
            Assert.Contains(Debug.Lines, l => l.Contains("Invalid json -> Server Error"));
        }
    }

    [Fact]
    public void HttpRequest_FullUrlAppendsTheEncodedQuery()
    {
        HttpRequest plain = new HttpRequest("http://h/api?act=ver");
        // With no extra query values, the URL comes back unchanged.
        Assert.Equal("http://h/api?act=ver", plain.FullUrl);
        plain.QueryString["t"] = "a b:c&d=e%#é";
        // The value is appended with "&" because the URL already has a "?". Reserved characters
        // become percent escapes (space to %20, "&" to %26, "%" to %25, "#" to %23), and é becomes
        // its two UTF-8 bytes, %C3%A9.
        Assert.Equal("http://h/api?act=ver&t=a%20b%3Ac%26d%3De%25%23%C3%A9", plain.FullUrl);
        HttpRequest bare = new HttpRequest("http://h/api");
        bare.QueryString["x"] = "1";
        bare.QueryString["y"] = "2";
        // With no "?" in the base URL, the first value starts the query with "?" and later values
        // follow in insertion order.
        Assert.Equal("http://h/api?x=1&y=2", bare.FullUrl);
    }

    [Fact]
    public void Lan_SkipsCommentsReplacesValuesAndNamesAMissingKey()
    {
        // In the text, a line starting with "#" is a comment and blank lines are skipped. The
        // first word of a line is the key and the rest is its value. The escaped "\n" in the value
        // is turned into a real line break.
        Lan.setText("# greeting\n\nhello Hi $0, $1!\\nBye\nlonely\n");
        Assert.Equal("Hi Ann, Bo!\nBye", Lan.T("hello", "Ann", "Bo"));
        // With no arguments, the $0 and $1 placeholders stay as written.
        Assert.Equal("Hi $0, $1!\nBye", Lan.T("hello"));
        // A key with no value text counts as missing, and the result names the key.
        Assert.Equal("ckey:lonely not found!", Lan.T("lonely"));
        // A comment line registers no key, so "#" is missing too.
        Assert.Equal("ckey:# not found!", Lan.T("#"));
    }

    [Fact]
    public void FrameAndTickTool_RunEachFrameInRegistrationOrder()
    {
        using (Session s = new Session())
        {
            List<string> log = new List<string>();
            // a and b go to Frame; t goes to TickTool and is added twice.
            Action a = () => log.Add("a"), b = () => log.Add("b"), t = () => log.Add("t");
            Frame.AddFrameEvent(a);
            Frame.AddFrameEvent(b);
            TickTool.Instance.AddFrameEvent(t);
            TickTool.Instance.AddFrameEvent(t);
            Frame.DelayCall(() => log.Add("late"), 2);
            Engine.Frame();
            // Each callback runs once per frame. Frame callbacks run in the order added, then
            // TickTool's callbacks. The second add of t did not make it run twice.
            Assert.Equal(new[] { "a", "b", "t" }, log);
            Engine.Frame();
            Engine.Frame();
            // After three frames, the call delayed by 2 has still not run.
            Assert.DoesNotContain("late", log);
            Engine.Frame();
            Assert.Contains("late", log);

            Frame.RemoveFrameEvent(a);
            TickTool.Instance.RemoveFrameEvent(t);
            log.Clear();
            Engine.Frame();
            // A single remove takes t out completely, matching the single registration seen above.
            Assert.Equal(new[] { "b" }, log);
        }
    }

    [Fact]
    public void UFileAndPFile_WriteReadExistAndDelete()
    {
        using (Session s = new Session())
        {
            // Writes non-ASCII text, to check that read returns the same characters.
            UFile.write("dir/a.txt", "卡片");
            Assert.True(UFile.exist("dir/a.txt"));
            Assert.Equal("卡片", UFile.read("dir/a.txt"));
            // For an existing file, GetFileAdd returns the same full path that path builds.
            Assert.Equal(UFile.path("dir/a.txt"), UFile.GetFileAdd("dir/a.txt"));
            UFile.del("dir/a.txt");
            Assert.False(UFile.exist("dir/a.txt"));
            // Once a file is deleted, the lookups fall back: GetFileAdd returns null, read returns
            // the given default, and the byte read returns null.
            Assert.Null(UFile.GetFileAdd("dir/a.txt"));
            Assert.Equal("none", UFile.read("dir/a.txt", "none"));
            Assert.Null(UFile.file_get_contents_byte("dir/a.txt"));
            UFile.writeToAndroid("raw.bin", new byte[] { 1, 2 });
            // writeToAndroid writes the bytes directly under persistentDataPath.
            Assert.Equal(new byte[] { 1, 2 }, File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "raw.bin")));

            PFile.write("p/b.txt", "x");
            Assert.True(PFile.exist("p/b.txt"));
            Assert.Equal("x", PFile.read("p/b.txt"));
            // Deleting the folder "p" also removes the file inside it.
            PFile.del("p");
            Assert.False(PFile.exist("p/b.txt"));
            PFile.write("c.txt", "y");
            PFile.del("c.txt");
            Assert.False(PFile.exist("c.txt"));
            // For a missing file, PFile.read returns null.
            Assert.Null(PFile.read("p/b.txt"));
        }
    }

    [Fact]
    public void VersionCompareUtil_WeighsEachPart()
    {
        // The expected numbers match weights of 1000000, 10000, 100 and 1 on the parts from the
        // left: 1*1000000 + 2*10000 + 2*100 + 0 = 1020200.
        Assert.Equal(1020200, VersionCompareUtil.getIntFromVerison("1.2.2.0"));
        Assert.Equal(0, VersionCompareUtil.getIntFromVerison(""));
        Assert.False(VersionCompareUtil.compare("1.2.2.0", "1.2.10.0"));
        Assert.True(VersionCompareUtil.compare("1.2.2.0", "1.2.2.0"));
        // compare is true when the first version weighs the same as or more than the second:
        // 2000000 against 1999999.
        Assert.True(VersionCompareUtil.compare("2.0", "1.99.99.99"));
    }

    [Fact]
    public void TimeUtils_CountsWholeSeconds()
    {
        // One day after the epoch gives 86400. The 999 ms are dropped rather than rounded up.
        Assert.Equal(86400L, TimeUtils.timeStamp(new DateTime(1970, 1, 2, 0, 0, 0, 999)));
    }

    [Fact]
    public void UData_KeepsTheLastValuePerObject()
    {
        using (Session s = new Session())
        {
            GameObject go = new GameObject("x");
            // An unset key reads as the type's default: 0 for int, null for string.
            Assert.Equal(0, UData.getValue<int>(go, "n"));
            UData.setValue(go, "n", 1);
            UData.setValue(go, "n", 2);
            Assert.Equal(2, UData.getValue<int>(go, "n"));
            // Setting a value again reuses the object's single UData component rather than adding
            // another.
            Assert.Single(go.GetComponents<UData>());
            Assert.Null(UData.getValue<string>(new GameObject("y"), "n"));
        }
    }

    [Fact]
    public void CaptureAndSavePhoto_ReadAndWriteImageFiles()
    {
        using (Session s = new Session())
        {
            Application.CaptureScreenshot("shot.png");
            Texture2D shot = CaptureUtils.LoadScreenshot(Path.Combine(Application.persistentDataPath, "shot.png"));
            Assert.Equal(new[] { Screen.width, Screen.height }, new[] { shot.width, shot.height });

            // The photo name is made from the current minute. The test therefore takes the name
            // both before and after saving, in case the minute changes during SavePhoto.
            string before = DateTime.Now.ToString("yy-MM-dd-HH-mm") + ".jpg";
            Model<MainModel>.Instance.SavePhoto(shot);
            string name = File.Exists(Path.Combine(Application.persistentDataPath, before)) ? before : DateTime.Now.ToString("yy-MM-dd-HH-mm") + ".jpg";
            byte[] jpg = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, name));
            // FF D8 is the start marker of a JPEG file.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, jpg.Take(2));

            Camera camera = new GameObject("cam").AddComponent<Camera>();
            IEnumerator capture = CaptureUtils.CaptureCamera(camera, new Rect(0, 0, 4, 4));
            // Runs the coroutine to completion without any frames.
            while (capture.MoveNext()) { }
            // Once the capture finishes, the camera's target texture is null.
            Assert.Null(camera.targetTexture);
        }
    }

    [Fact]
    public void RoleEvents_AnimationEventsChangeTheRole()
    {
        using (Session s = new Session("roletest"))
        {
            GameObject role = Player.Find("XNM");
            RoleEvents events = role.GetComponent<RoleEvents>();
            s.Do("event XNM changeMouth 10", "event XNM changeLEye 3");
            // Mouth frame 10 and left-eye frame 3 become these texture offsets on the two
            // materials.
            Assert.Equal(new Vector2(0.25f, -0.25f), events._mouth.renderer.material.GetTextureOffset("_MainTex"));
            Assert.Equal(new Vector2(0.375f, 0f), events._l_eye.renderer.material.GetTextureOffset("_MainTex"));

            s.Do("event XNM showBubble heart", "event XNM showResult win");
            Assert.True(events.bubble.gameObject.activeSelf);
            Assert.Equal("heart", events.bubble_icon.GetComponent<SpriteRenderer>().sprite.name);
            Assert.True(events.win.activeSelf);
            Assert.False(events.lose.activeSelf);
            // After 3.1 seconds the bubble and the win marker are hidden again.
            s.Do("wait 3.1");
            Assert.False(events.bubble.gameObject.activeSelf);
            Assert.False(events.win.activeSelf);

            // Effect and prop arguments are found as the role name, "_", then the argument, for
            // example "XNM_effect".
            ParticleSystem effect = Player.Find("XNM_effect").GetComponent<ParticleSystem>();
            s.Do("event XNM startEffect effect");
            Assert.True(effect.isPlaying);
            s.Do("event XNM stopEffect effect", "event XNM hideObj prop");
            Assert.False(effect.isPlaying);
            Assert.False(Player.Find("XNM_prop").GetComponent<MeshRenderer>().enabled);

            role.GetComponent<RoleCtrl>().setJBC(2);
            s.Do("event XNM showJBC");
            // showJBC shows only the renderer chosen by setJBC(2).
            Assert.True(role.GetComponent<RoleCtrl>().JBC_2.renderer.enabled);
            Assert.False(role.GetComponent<RoleCtrl>().JBC_1.renderer.enabled);

            Singleton<SystemSettingModel>.Instance.playSE = false;
            s.Do("event XNM playSound hello");
            Assert.Equal("hello", events._audio.clip.name);
            // With sound effects off, the clip is still assigned but not played.
            Assert.False(events._audio.isPlaying);
        }
    }

    /// <summary>
    /// Test model. Keep writes straight into the inherited values dictionary, creating it first if
    /// needed. Send fires an event through DispathEvent.
    /// </summary>
    class Store : Model<Store>
    {
        public void Keep(string name, object value)
        {
            if (values == null) values = new Dictionary<string, object>();
            values[name] = value;
        }
        public void Send(string name, int value) { DispathEvent(name, value); }
    }

    [Fact]
    public void Model_ReplaysTheKeptValueAndStopsAfterRemove()
    {
        using (Session s = new Session())
        {
            List<string> log = new List<string>();
            Action<int> first = v => log.Add("first " + v), second = v => log.Add("second " + v);
            Store store = Model<Store>.Instance;
            store.Keep("n", 3);
            store.AddEvent("n", first);
            store.AddEvent("n", first);
            store.AddEvent("n", second);
            store.Send("n", 4);
            // Adding a listener immediately replays the kept value 3 to it. The duplicate add of
            // first is ignored, so the later send of 4 reaches each listener once.
            Assert.Equal(new[] { "first 3", "second 3", "first 4", "second 4" }, log);
            store.RemoveEvent("n", first);
            store.Send("n", 5);
            Assert.Equal("second 5", log.Last());
            // After the remove, only second hears 5. That makes five entries in total.
            Assert.Equal(5, log.Count);
        }
    }

    class Panels : View
    {
        /// <summary>
        /// Makes the protected AddPanel reachable from the test.
        /// </summary>
        public GameObject Add(string path) { return AddPanel(path); }
    }

    [Fact]
    public void View_AddPanelLiftsNewPanelsAboveAllOthers()
    {
        using (Session s = new Session())
        {
            Panels view = new Panels();
            GameObject help = view.Add("Prefab/UI/panel_help");
            // The new panel is lifted to depth 7, and its child panel to depth 3.
            Assert.Equal(7, help.GetComponent<UIPanel>().depth);
            Assert.Equal(3, help.transform.FindChild("scroll_canvas").GetComponent<UIPanel>().depth);
            // A panel added later goes higher still, to depth 18.
            Assert.Equal(18, view.Add("Prefab/UI/dialog_comfirm").GetComponent<UIPanel>().depth);
            Assert.Same(GameObject.Find("UI Root").transform, help.transform.parent);
        }
    }

    [Fact]
    public void MainModel_SavesTheCardListOnAssignmentAndReadsItBack()
    {
        using (Session s = new Session())
        {
            Singleton<SystemSettingModel>.Instance.deviceId = "dev1";
            MainModel model = Model<MainModel>.Instance;
            // Cleared first, so the assertion below shows that the assignment itself sets the
            // flag.
            model._cardIsDirty = false;
            model.awardCardList = new List<UserCardVo> { new UserCardVo { cardId = "04a", hasInput = true } };
            Assert.True(model._cardIsDirty);
            // Assigning the list saves it as JSON to a file named by the device id, with every
            // field written out.
            Assert.Equal("[{\"cardId\":\"04a\",\"hasInput\":true,\"hasAward\":false}]", UFile.read("dev1"));

            model._cardIsDirty = false;
            // A null list empties awardCardList and writes "[]".
            model.SaveCardInfo("dev1", null);
            Assert.Empty(model.awardCardList);
            Assert.True(model._cardIsDirty);
            Assert.Equal("[]", UFile.read("dev1"));

            UFile.write("dev1", "[{\"cardId\":\"04a\",\"hasInput\":true,\"hasAward\":false}]");
            model.GetCardInfoFromLocal("dev1");
            // Loading from the file fills cardInfo, which is 4 for card id "04a".
            Assert.Equal(4, model.awardCardList.Single().cardInfo);
            model.SaveCardInfo("dev1", JsonParse.decode("[]"));
            Assert.Equal("[]", UFile.read("dev1"));
            // Saving a parsed array also replaces awardCardList with its entries.
            model.SaveCardInfo("dev1", JsonParse.decode("[{\"cardId\":\"11b\",\"hasInput\":true,\"hasAward\":true}]"));
            Assert.True(model.awardCardList.Single().hasAward);
        }
    }

    [Fact]
    public void MainView_GridShrinksOnAShortScreen()
    {
        using (Session s = new Session())
        {
            s.Register();
            // Screen is shared by every fact, and facts run one at a time. The finally block puts
            // the height back to 1136 so later facts see the usual screen.
            Screen.height = 960;
            try
            {
                s.Do("click btn_manage", "click toggle_gallery");
                // At a height of 960, the gallery grid cells and card sprites are smaller.
                Assert.Equal(166f, Player.Find("canvas_card").GetComponent<UIGrid>().cellHeight);
                Assert.Equal(136, Player.Find("gallery_card#1").GetComponent<UISprite>().width);
            }
            finally
            {
                Screen.height = 1136;
            }
        }
    }

    [Fact]
    public void LoginView_TellsEmailsAndMobileNumbers()
    {
        Assert.True(LoginView.IsEmail("a.b-c@mail.example.com"));
        // A domain with no dot is rejected.
        Assert.False(LoginView.IsEmail("a@b"));
        Assert.True(LoginView.IsMobilePhone("15912345678"));
        // Rejected for its second digit, 2.
        Assert.False(LoginView.IsMobilePhone("12912345678"));
        // Rejected because it has only ten digits.
        Assert.False(LoginView.IsMobilePhone("1591234567"));
        // An empty input fails even against a pattern that matches everything.
        Assert.False(LoginView.IsMatch(".*", ""));
    }

    [Fact]
    public void SceneMgr_RockPaperScissorsFollowsTheHands()
    {
        using (Session s = new Session("ar"))
        {
            // Cards 01 and 04 bring up the roles XNM and LX, as found below.
            s.Do("target 01 found", "target 04 found");
            RoleCtrl first = Player.Find("XNM").GetComponent<RoleCtrl>(), second = Player.Find("LX").GetComponent<RoleCtrl>();
            // Eight rounds, so several different hand pairs are likely to be checked.
            for (int round = 0; round < 8; round++)
            {
                // While the roles stand 3 apart, no result is set.
                s.Do("place 01 0 0 0 0", "place 04 3 0 0 180");
                Assert.Equal(0, first.animator.GetInteger("result"));
                // Moving card 04 close to the other starts a round.
                s.Do("place 04 0.25 0 0 180");
                // The hand is the digit at index 4 of the hand object's name.
                int h1 = first.roleEvent.jbc.name[4] - '0', h2 = second.roleEvent.jbc.name[4] - '0';
                int r1 = first.animator.GetInteger("result"), r2 = second.animator.GetInteger("result");
                // Equal hands give 3 to both. The first role gets 1 when h2 equals h1 % 3 + 1: for
                // h1 = 3, that is 3 % 3 + 1 = 1. In every other case the second role gets 1.
                if (h1 == h2) Assert.Equal(new[] { 3, 3 }, new[] { r1, r2 });
                else if (h2 == h1 % 3 + 1) Assert.Equal(new[] { 1, 2 }, new[] { r1, r2 });
                else Assert.Equal(new[] { 2, 1 }, new[] { r1, r2 });
            }
        }
    }

    [Fact]
    public void SceneMgr_PartnersDanceToTheirSharedClipWhenSoundIsOn()
    {
        using (Session s = new Session("ar"))
        {
            string dance = s.Do("target 03 found", "target 06 found", "place 03 0 0 0 0", "place 06 0.13 0 0 0");
            // Roles 03 and 06 placed close together start their shared track, and YXC takes order
            // 2.
            Assert.Contains("bgm LLJ&YXC", dance);
            Assert.Contains("role YXC order=2", dance);

            string strangers = s.Do("target 06 lost", "target 01 found", "place 01 0.13 0 0 0");
            // An unrelated pair still sets the role order, but no track starts.
            Assert.Contains("role XNM order=4", strangers);
            Assert.DoesNotContain("bgm", strangers);

            Singleton<SystemSettingModel>.Instance.playSE = false;
            string silent = s.Do("target 01 lost", "target 06 found", "place 06 0.13 0 0 0");
            Assert.Contains("role YXC order=2", silent);
            // With sound effects off, partners still get their order, but no track starts.
            Assert.DoesNotContain("bgm", silent);
        }
    }

    [Fact]
    public void Models_TalkToTheServerStandIn()
    {
        using (Session s = new Session())
        {
            LoginModel model = Model<LoginModel>.Instance;
            SystemSettingModel settings = Singleton<SystemSettingModel>.Instance;
            bool registered = false;
            // Automatic registration fills in a device id.
            model.AutoRegister(() => registered = true);
            s.Player.Settle();
            Assert.True(registered);
            string device = settings.deviceId;
            Assert.NotEmpty(device);

            model.RegisterUser("a@b.com", "pw", "Ann", null);
            s.Player.Settle();
            // Registering binds the account, keeps the device id and stores the nickname.
            Assert.Equal(new object[] { device, "Ann", true }, new object[] { settings.deviceId, settings.NickName, settings.hasEmbedId });

            model.UserLogin("a@b.com", "bad", null, null);
            s.Player.Settle();
            // A failed login clears the device id and nickname, drops the binding, and shows the
            // error text on txt_info.
            Assert.Equal(new object[] { "", "", false }, new object[] { settings.deviceId, settings.NickName, settings.hasEmbedId });
            Assert.Contains("txt_info \"用户名或密码错误\"", s.Player.Screen());

            JsonData cards = null;
            model.UserLogin("a@b.com", "pw", data => cards = data, null);
            s.Player.Settle();
            Assert.Equal(new object[] { device, "Ann", true }, new object[] { settings.deviceId, settings.NickName, settings.hasEmbedId });
            // A correct login restores the account and hands its card list to the callback as a
            // JSON array.
            Assert.True(cards.IsArray);
        }
    }
}
