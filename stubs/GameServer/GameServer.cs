// Stand-in for the game's server, which can't be had: HttpListener on 127.0.0.1 answering
// /api/do.aspx?act=NAME with {"status":1,"result":{...}} or {"status":0,"result":{"desc":"..."}}.
// State lives in memory: devices, accounts, cards per device, redeemed or not.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

public class GameServer : IDisposable
{
    class Account { public string uId, passWord, nickName, deviceId; }
    class Card { public string cardId; public bool hasAward; }

    readonly HttpListener listener = new HttpListener();
    readonly object gate = new object();
    readonly HashSet<string> devices = new HashSet<string>();
    readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
    readonly Dictionary<string, List<Card>> cards = new Dictionary<string, List<Card>>();

    public int Port { get; private set; }
    public string Version { get; set; }
    public bool Compulsory { get; set; }
    public string HttpRoot { get { return "http://127.0.0.1:" + Port + "/api/do.aspx?act="; } }

    public GameServer(int port, string version, bool compulsory)
    {
        Port = port;
        Version = version;
        Compulsory = compulsory;
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public static int FreePort()
    {
        var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    public static int Main(string[] args)
    {
        int port = 8080;
        string version = "1.2.2.0";
        bool compulsory = false;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--port") port = int.Parse(args[++i]);
            else if (args[i] == "--version") version = args[++i];
            else if (args[i] == "--compulsory") compulsory = true;
        }
        if (port == 0) port = FreePort();
        using (new GameServer(port, version, compulsory))
        {
            Console.WriteLine("game server stand-in on http://127.0.0.1:" + port + "/api/do.aspx?act=");
            Thread.Sleep(Timeout.Infinite);
        }
        return 0;
    }

    void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); }
            catch (Exception) { return; }
            string body;
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            NameValueCollection form = HttpUtility.ParseQueryString(body);
            object result;
            string desc = null;
            lock (gate) result = Answer(context.Request.QueryString["act"] ?? "", form, out desc);
            byte[] bytes = Encoding.UTF8.GetBytes(desc == null
                ? JsonSerializer.Serialize(new Dictionary<string, object> { { "status", 1 }, { "result", result } })
                : JsonSerializer.Serialize(new Dictionary<string, object> { { "status", 0 }, { "result", new { desc } } }));
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    object Answer(string act, NameValueCollection form, out string desc)
    {
        desc = null;
        switch (act)
        {
            case "ver":
                return new { version = Version, isCompulsory = Compulsory, url = "http://127.0.0.1:" + Port + "/download" };
            case "register":
                {
                    string uId = form["uId"];
                    if (string.IsNullOrEmpty(uId))
                        return new { deviceId = NewDevice() };
                    if (accounts.ContainsKey(uId)) { desc = "该账号已被注册"; return null; }
                    string deviceId = form["deviceId"];
                    if (string.IsNullOrEmpty(deviceId)) deviceId = NewDevice();
                    devices.Add(deviceId);
                    accounts[uId] = new Account { uId = uId, passWord = form["passWord"], nickName = form["nickName"] ?? "", deviceId = deviceId };
                    return new { deviceId };
                }
            case "login":
                {
                    string uId = form["uId"];
                    string deviceId;
                    if (!string.IsNullOrEmpty(uId))
                    {
                        Account account;
                        if (!accounts.TryGetValue(uId, out account) || account.passWord != form["passWord"]) { desc = "用户名或密码错误"; return null; }
                        deviceId = account.deviceId;
                    }
                    else
                    {
                        deviceId = form["deviceId"] ?? "";
                        if (!devices.Contains(deviceId)) { desc = "设备未注册"; return null; }
                    }
                    Account bound = accounts.Values.FirstOrDefault(a => a.deviceId == deviceId);
                    return new { deviceId, nickName = bound == null ? "" : bound.nickName, UserCardInfo = CardsOf(deviceId).Select(CardJson).ToArray() };
                }
            case "submitInput":
                {
                    string deviceId = form["deviceId"] ?? "", cardId = form["cardId"] ?? "";
                    int kind;
                    if (!devices.Contains(deviceId)) { desc = "设备未注册"; return null; }
                    if (cardId.Length < 2 || !int.TryParse(cardId.Substring(0, 2), out kind) || kind < 1 || kind > 12) { desc = "卡片编号错误"; return null; }
                    if (cards.Values.Any(list => list.Any(c => c.cardId == cardId))) { desc = "该卡片已录入"; return null; }
                    Card card = new Card { cardId = cardId };
                    CardsOf(deviceId).Add(card);
                    return CardJson(card);
                }
            case "awardInput":
                {
                    string deviceId = form["deviceId"] ?? "";
                    int need = form["awardType"] == "1" ? 12 : form["awardType"] == "2" ? 6 : -1;
                    string[] ids = (form["cardList"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    List<Card> own = CardsOf(deviceId);
                    List<Card> taken = ids.Select(id => own.FirstOrDefault(c => c.cardId == id && !c.hasAward)).ToList();
                    if (need < 0 || ids.Length != need || ids.Distinct().Count() != need || taken.Any(c => c == null)) { desc = "兑奖卡片不符"; return null; }
                    foreach (string field in new[] { "trueName", "birth", "address", "tel" })
                        if (string.IsNullOrEmpty(form[field])) { desc = "信息不完整"; return null; }
                    foreach (Card c in taken) c.hasAward = true;
                    return new { awardType = need == 12 ? 1 : 2, cardList = ids };
                }
            default:
                desc = "unknown act " + act;
                return null;
        }
    }

    string NewDevice()
    {
        string id = Guid.NewGuid().ToString("N");
        devices.Add(id);
        return id;
    }

    List<Card> CardsOf(string deviceId)
    {
        List<Card> list;
        if (!cards.TryGetValue(deviceId, out list)) cards[deviceId] = list = new List<Card>();
        return list;
    }

    static object CardJson(Card c) { return new { c.cardId, hasInput = true, c.hasAward }; }

    /// <summary>The cards a device holds, as "id" or "id*" when redeemed.</summary>
    public string[] Cards(string deviceId)
    {
        lock (gate) return CardsOf(deviceId).Select(c => c.cardId + (c.hasAward ? "*" : "")).ToArray();
    }

    public void Dispose()
    {
        listener.Close();
    }
}
