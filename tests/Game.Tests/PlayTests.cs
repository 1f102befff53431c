/*
 * Drives the game end to end as a player would: each test opens a Session, sends text commands
 * such as click, type, drag, scan, place, target and key through Do, and checks the screen text Do
 * returns for object names, labels, sprites and states. Besides the screen, tests read the
 * server's stored cards, the per-device cache file, PlayerPrefs and Debug.Lines. PlayerPrefs,
 * Debug.Lines and the Resources cache are static in the stubs, so a test that changes a loaded
 * resource has to put it back. Steps are ordered: most tests begin with click btn_enter or
 * Register, and dialogs are closed, usually with btn_sure, before the next step.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Each thing the game does, driven as the player does it.</summary>
public class PlayTests
{
    /// <summary>
    /// The first click of btn_enter must leave a non-empty DeviceId. After the account and card 02a
    /// exist, the cache file is deleted and the scene restarted, so the nickname, the unchanged
    /// device id and the rewritten cache holding 02a must all come back through a fresh start.
    /// </summary>
    [Fact]
    public void Start_RegistersANewDeviceThenLogsInTheStoredOne()
    {
        using (Session s = new Session())
        {
            Assert.Contains("Label_Version \"Ver: 1.2.2.0\"", s.Player.Screen());
            string main = s.Do("click btn_enter");
            Assert.Contains("panel_main", main);
            Assert.DoesNotContain("panel_welcome", main);
            string device = s.DeviceId;
            Assert.NotEmpty(device);

            s.Do("click btn_login", "click btn_register", "type input_username a@b.com", "type input_password pw",
                 "type input_makesure pw", "type input_nickname Nick", "click btn_sure_sp", "click btn_sure", "click btn_manage");
            s.Enter("02a");
            // Without this delete the cache assertion below would pass on the file written earlier
            // in this test.
            File.Delete(s.CacheFile(device));
            s.Player.Start("main");
            Assert.Contains("NameLabel \"Nick\"", s.Do("click btn_enter"));
            Assert.Equal(device, s.DeviceId);
            Assert.Contains("\"cardId\":\"02a\"", File.ReadAllText(s.CacheFile(device)));
        }
    }

    [Fact]
    public void Start_NewerVersionAsksToUpdateAndCancelGoesOn()
    {
        using (Session s = new Session(version: "1.3.0.0"))
        {
            string dialog = s.Do("click btn_enter");
            Assert.Contains("发现新版本：1.3.0.0", dialog);
            Assert.Contains("btn_cancel", dialog);
            Assert.Contains("panel_main", s.Do("click btn_cancel"));
        }
    }

    /// <summary>
    /// Covers two ways of being offline. "network off" makes every WWW fail before sending, as the
    /// Web stub does for NotReachable. Disposing the server with the network still on makes the
    /// connection itself fail. Both must show the not-connected name and, in the first case, a
    /// disabled login button.
    /// </summary>
    [Fact]
    public void Start_OfflineShowsNotConnected()
    {
        using (Session s = new Session())
        {
            string main = s.Do("network off", "click btn_enter");
            Assert.Contains("NameLabel \"未连接...\"", main);
            Assert.Contains("btn_login (disabled)", main);

            s.Server.Dispose();
            s.Player.Start("main");
            Assert.Contains("NameLabel \"未连接...\"", s.Do("click btn_enter"));
        }
    }

    /// <summary>
    /// Card 05x is stored before logging out, so after the correct login the gallery showing
    /// icon_05_enable proves the cards were reloaded for that account. The wrong password must show
    /// the reason text, and btn_sure then btn_cancel must return to the main panel.
    /// </summary>
    [Fact]
    public void Login_RightShowsNicknameWrongShowsReason()
    {
        using (Session s = new Session())
        {
            s.Register();
            s.Do("click btn_manage");
            s.Enter("05x");
            s.Do("click btn_prev", "click btn_setting", "click btn_logout", "click btn_sure");

            string wrong = s.Do("click btn_login", "type input_username 13812345678", "type input_password bad", "click btn_login");
            Assert.Contains("txt_info \"用户名或密码错误\"", wrong);
            Assert.Contains("panel_main", s.Do("click btn_sure", "click btn_cancel"));

            Assert.Contains("\"登陆成功\"", s.Do("click btn_login", "type input_username 13812345678", "type input_password pw", "click btn_login"));
            Assert.Contains("NameLabel \"Nick\"", s.Do("click btn_sure"));
            Assert.Contains("icon_05_enable", s.Do("click btn_manage", "click toggle_gallery"));
        }
    }

    /// <summary>
    /// Each step corrects only the error just reported, so the next message proves the checks run
    /// in this order: account format, then matching passwords (input_makesure is still empty
    /// against x), then an empty nickname. Success must also store hasEmbedId as "True".
    /// </summary>
    [Fact]
    public void Register_ChecksInOrderThenBindsTheNickname()
    {
        using (Session s = new Session())
        {
            s.Do("click btn_enter", "click btn_login", "click btn_register");
            Assert.Contains("不是合法的手机号或邮箱", s.Do("type input_username someone", "click btn_sure_sp"));
            Assert.Contains("两次密码不一致", s.Do("click btn_sure", "type input_username a@b.com", "type input_password x", "click btn_sure_sp"));
            Assert.Contains("昵称为空", s.Do("click btn_sure", "type input_makesure x", "click btn_sure_sp"));
            Assert.Contains("\"注册成功\"", s.Do("click btn_sure", "type input_nickname Ann", "click btn_sure_sp"));
            Assert.Contains("NameLabel \"Ann\"", s.Do("click btn_sure"));
            Assert.Equal("True", PlayerPrefs.GetString("hasEmbedId"));
        }
    }

    /// <summary>
    /// The sound button must persist playSE as "False". On help, a drag of -700 moves to page two,
    /// and a drag of 1400 back must land on page one. Logout before any login must say the player
    /// is not logged in. After Register it must clear DeviceId and NickName to empty.
    /// </summary>
    [Fact]
    public void Settings_SoundHelpAndLogout()
    {
        using (Session s = new Session())
        {
            s.Do("click btn_enter");
            Assert.Contains("btn_sound sprite=btn_sound_off", s.Do("click btn_setting", "click btn_sound"));
            Assert.Equal("False", PlayerPrefs.GetString("playSE"));

            string help = s.Do("click btn_help", "drag scroll_canvas -700 0");
            Assert.Contains("dot_2 [on]", help);
            help = s.Do("drag scroll_canvas 1400 0");
            Assert.Contains("dot_1 [on]", help);
            Assert.Contains("dot_2 [off]", help);
            Assert.DoesNotContain("panel_help", s.Do("click btn_skip"));

            Assert.Contains("您未登陆", s.Do("click btn_setting", "click btn_logout"));
            s.Do("click btn_sure", "click btn_close");
            s.Register();
            Assert.Contains("\"注销成功\"", s.Do("click btn_setting", "click btn_logout"));
            Assert.Contains("btn_login sprite=btn_login", s.Do("click btn_sure"));
            Assert.Equal("", s.DeviceId);
            Assert.Equal("", PlayerPrefs.GetString("NickName"));
        }
    }

    /// <summary>
    /// Without a bound ID, card management must send the player to the login panel. A scan from
    /// another host and the code 13 on the card site are both refused. 07abc is previewed as its
    /// card, and confirming must store it both on the server and in the device's cache file.
    /// </summary>
    [Fact]
    public void CardInput_ChecksTheCodeAndSavesTheCard()
    {
        using (Session s = new Session())
        {
            s.Do("click btn_enter");
            Assert.Contains("您尚未绑定ID", s.Do("click btn_manage"));
            Assert.Contains("panel_login", s.Do("click btn_sure"));
            s.Do("click btn_cancel");

            s.Register();
            s.Do("click btn_manage", "click btn_photo");
            Assert.Contains("二维码错误", s.Do("scan http://other.example/?07"));
            Assert.Contains("二维码错误", s.Do("click btn_sure", "click btn_photo", "scan http://www.cardsite.example/?13"));
            string preview = s.Do("click btn_sure", "click btn_photo", "scan http://www.cardsite.example/?07abc");
            Assert.Contains("txt_preview \"这是一张：天秤座卡片\"", preview);
            // The path names the card-input panel's btn_sure rather than a dialog's btn_sure.
            Assert.Contains("\"录入成功\"", s.Do("click panel_cardinput/btn_sure"));
            Assert.Equal(new[] { "07abc" }, s.Server.Cards(s.DeviceId));
            Assert.Contains("\"cardId\":\"07abc\"", File.ReadAllText(s.CacheFile(s.DeviceId)));
        }
    }

    /// <summary>
    /// Entering 03a and 03b gives two copies of card 03. The gallery must list twelve cards, show
    /// 03 enabled with a count of 2, and show unowned 04 disabled. Opening an owned card must show
    /// its picture and background colour; opening an unowned one must show the not-obtained
    /// message.
    /// </summary>
    [Fact]
    public void Gallery_OwnedCardShowsItsPictureUnownedDoesNot()
    {
        using (Session s = new Session())
        {
            s.Register();
            s.Do("click btn_manage");
            s.Enter("03a");
            s.Enter("03b");
            string gallery = s.Do("click toggle_gallery");
            Assert.Equal(12, gallery.Split('\n').Count(l => l.Contains("gallery_card")));
            // The indentation pins the nesting, two spaces a level: Num is a child of the card and
            // Label_Num a child of Num.
            Assert.Contains("gallery_card sprite=icon_03_enable\n          Num sprite=num_bg\n            Label_Num \"2\"", gallery);
            Assert.Contains("gallery_card sprite=icon_04_disable", gallery);

            string card = s.Do("click gallery_card#3");
            Assert.Contains("CardImg texture=3", card);
            Assert.Contains("BackMask texture=white color=RGBA(0.624, 0.847, 0.882, 1)", card);
            Assert.Contains("您未获得该卡片", s.Do("click ShowCardInfo", "click gallery_card#4"));
        }
    }

    /// <summary>
    /// Six cards are entered, and award tier 2 must ask for six. One selected card must be refused
    /// as too few; with all six the form opens. The empty name must be reported first, then the
    /// province and city popups filled. After redeeming, every server card must end in "*" and the
    /// cache must record hasAward true.
    /// </summary>
    [Fact]
    public void Award_CountsTheCardsChecksTheFormAndRedeems()
    {
        using (Session s = new Session())
        {
            s.Register();
            s.Do("click btn_manage");
            foreach (string code in new[] { "01a", "02a", "03a", "04a", "05a", "06a" }) s.Enter(code);
            string cards = s.Do("click toggle_award", "click btn_award_2", "click btn_allow");
            Assert.Contains("desc \"点选6张兑奖卡片\"", cards);
            Assert.Contains("选择卡牌数量不足", s.Do("click select_card#1", "click btn_next"));
            s.Do("click btn_sure");
            for (int i = 2; i <= 6; i++) s.Do("click select_card#" + i);
            Assert.Contains("请输入姓名", s.Do("click btn_next", "click btn_submit"));
            s.Do("click btn_sure", "type input_name Zhang", "type input_brith 2000-01-01");
            Assert.Contains("Label \"广东\"", s.Do("click poplist_province"));
            Assert.Contains("poplist_province\n          txt_data \"广东\"", s.Do("drag choose 0 16", "click choose"));
            // Resources.Load gives back the same cached object for this path, so the offset set
            // here reaches the popup the game opens and would stay for later tests. The finally
            // puts it back to zero. The city expected after the drag depends on this offset.
            UIPanel list = Resources.Load<GameObject>("Prefab/UI/panel_poplist").transform.FindChild("background/Scroll View").GetComponent<UIPanel>();
            list.clipOffset = new Vector2(0f, -40f);
            try { Assert.Contains("txt_data \"深圳市\"", s.Do("click poplist_city", "drag choose 0 16", "click choose")); }
            finally { list.clipOffset = Vector2.zero; }
            string done = s.Do("type input_street Road 1", "type input_phone 13800000000", "click btn_submit");
            Assert.Contains("\"兑奖成功！\"", done);
            Assert.All(s.Server.Cards(s.DeviceId), c => Assert.EndsWith("*", c));
            Assert.Contains("\"hasAward\":true", File.ReadAllText(s.CacheFile(s.DeviceId)));
        }
    }

    /// <summary>
    /// The share dialog must save to_share.png in the cache folder. A card share must save
    /// SaveCard.png, which is read back and expected to be 8 pixels wide.
    /// </summary>
    [Fact]
    public void Share_ScreenAndCardSharesSaveTheirPictures()
    {
        using (Session s = new Session())
        {
            s.Register();
            string dialog = s.Do("click btn_share");
            Assert.Contains("image_share texture=", dialog);
            Assert.True(File.Exists(s.CacheFile("to_share.png")));
            Assert.Contains("\"分享成功\"", s.Do("click btn_share_weibo"));

            s.Do("click btn_sure", "click btn_manage");
            s.Enter("09a");
            Assert.Contains("\"分享成功\"", s.Do("click toggle_gallery", "click gallery_card#9", "click btn_share_pengyou"));
            Texture2D saved = new Texture2D(1, 1);
            saved.LoadImage(File.ReadAllBytes(s.CacheFile("SaveCard.png")));
            Assert.Equal(8, saved.width);

            s.Do("click btn_sure", "click btn_prev");
            // The invite button ends in Application.OpenURL, which in the stub only logs, so
            // Debug.Lines is the only place the address can be checked.
            s.Player.Run("click btn_invitesns");
            Assert.Contains(Debug.Lines, l => l.StartsWith("[log] OpenURL http://buluo.qq.com/share/"));
        }
    }

    /// <summary>
    /// One found target spawns role XNM with the single-role button and hides card_target. A second
    /// target adds LX and hides that button. Placed with 04 at 0.25 and 180, the pair must play
    /// order 3 with a result of 1, 2 or 3; at 0.13 and 0 they dance with the shared bgm. Losing 04
    /// removes LX and the bgm, and the button and tap then order XNM 1 and 5.
    /// </summary>
    [Fact]
    public void AR_TargetsSpawnRolesThatPlayTogether()
    {
        using (Session s = new Session())
        {
            s.Do("click btn_enter");
            Assert.Contains("panel_shoot", s.Do("click btn_camera"));
            string one = s.Do("place 01 -1 0 0 0", "target 01 found");
            Assert.Contains("role XNM", one);
            Assert.DoesNotContain("huiShou", one);
            Assert.Contains("btn_spact", one);
            Assert.DoesNotContain("card_target", one);
            string two = s.Do("target 04 found");
            Assert.Contains("role LX", two);
            Assert.DoesNotContain("btn_spact", two);

            string game = s.Do("place 01 0 0 0 0", "place 04 0.25 0 0 180");
            Assert.Matches("role XNM order=3 result=[123]", game);

            string dance = s.Do("place 04 0.13 0 0 0");
            Assert.Contains("role LX order=2", dance);
            Assert.Contains("bgm XNM&LX", dance);

            string lost = s.Do("target 04 lost");
            Assert.DoesNotContain("role LX", lost);
            Assert.DoesNotContain("bgm", lost);
            Assert.Contains("role XNM order=1", s.Do("click btn_spact"));
            Assert.Contains("role XNM order=5", s.Do("tap"));
            // The lost screen was taken before btn_screen, so canRotateHead must be absent until
            // the button and the 2-second wait.
            Assert.DoesNotContain("canRotateHead", lost);
            Assert.Contains("canRotateHead=true", s.Do("click btn_screen", "wait 2"));

            Assert.Contains("image_photo texture=", s.Do("click btn_shoot"));
            Assert.Contains("dialog_share", s.Do("click btn_share"));
            Assert.Contains("btn_shoot", s.Do("click btn_close", "click btn_prev"));
            string main = s.Do("click btn_prev");
            Assert.Contains("panel_main", main);
            Assert.DoesNotContain("role", main);
        }
    }

    /// <summary>
    /// The roletest scene maps F1 to F6 straight to orders 1 to 6 for XNM, while LX stays on
    /// screen.
    /// </summary>
    [Fact]
    public void RoleTest_FunctionKeysOrderRoleOne()
    {
        using (Session s = new Session("roletest"))
        {
            Assert.Contains("role XNM order=1", s.Do("key F1"));
            Assert.Contains("role XNM order=6", s.Do("key F6"));
            Assert.Contains("role LX", s.Player.Screen());
        }
    }
}
