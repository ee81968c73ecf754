// Stands in for the app's server: answers every message type ServerEvent sends, keeping accounts,
// SMS codes, profiles, video progress and feedback in memory, all created by the requests.
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

class Account
{
    public string accountType, isNeedComplete = "true", moblie = "", nickname = "", userId, userType = "1",
        userName = "", passWord = "", weCharOpenid = "", qqOpenId = "", userSex = "", userAddrProvince = "",
        userAddrCity = "", userGrade = "";
}

public partial class AppServer
{
    readonly object sync = new object();
    readonly List<Account> accounts = new List<Account>();
    readonly Dictionary<string, string> passwords = new Dictionary<string, string>(), codes = new Dictionary<string, string>();
    readonly HashSet<string> verified = new HashSet<string>();
    readonly List<JObject> progress = new List<JObject>(), feedback = new List<JObject>();
    int lastUser, lastItem;

    string Answer(string text)
    {
        string type = string.Empty;
        JObject reply;
        try
        {
            JObject req = JObject.Parse(text);
            type = S(req, "type");
            lock (sync) reply = Handle(type, req["data"] as JObject ?? new JObject());
        }
        catch (JsonException e)
        {
            Print("无法解析: " + e.Message);
            reply = Reply(type, 1, "请求格式错误");
        }
        return reply.ToString(Formatting.None);
    }

    static string S(JObject o, string key)
    {
        return o[key] is JValue v ? Convert.ToString(v.Value, CultureInfo.InvariantCulture) ?? string.Empty : string.Empty;
    }

    static JObject O(JObject o, string key)
    {
        return o[key] as JObject ?? new JObject();
    }

    static JObject Reply(string type, int state, string msg, params object[] data)
    {
        JArray list = new JArray();
        foreach (object item in data) list.Add(JToken.FromObject(item));
        return new JObject { ["type"] = type, ["state"] = state, ["msg"] = msg, ["data"] = list };
    }

    Account Find(string accountType, string key)
    {
        return accounts.Find(a => a.accountType == accountType && key == (accountType == "1" ? a.moblie : accountType == "2" ? a.qqOpenId : a.weCharOpenid));
    }

    Account FindOrCreate(string accountType, string key)
    {
        Account a = Find(accountType, key);
        if (a != null) return a;
        a = new Account { accountType = accountType, userId = (++lastUser).ToString() };
        if (accountType == "1") a.moblie = key;
        else if (accountType == "2") a.qqOpenId = key;
        else a.weCharOpenid = key;
        accounts.Add(a);
        return a;
    }

    // The stand-in's WeChat: a code always trades for the same openid.
    static string WxOpenid(string code)
    {
        return "wx_" + code;
    }

    // The WeChat account a saved weChatCode names: the openid itself, or the code it was traded from.
    Account FindWeChat(string code)
    {
        return Find("3", code) ?? Find("3", WxOpenid(code));
    }

    string VideoFile(string id)
    {
        if (id == string.Empty || id.IndexOfAny(new[] { '/', '\\' }) >= 0 || id.Contains("..")) return null;
        string path = Path.Combine(Settings.FilesDir, "video", id + ".mp4");
        return File.Exists(path) ? path : null;
    }

    JObject Handle(string type, JObject d)
    {
        JObject u = O(d, "user");
        string phone = S(u, "phoneNumber"), at = S(u, "accountType"), code, pw;
        Account acc;
        switch (type)
        {
            case "getMessageCode":
                phone = S(d, "phoneNumber");
                if (phone.Length != 11 || !phone.All(char.IsAsciiDigit)) return Reply(type, 1, "手机号码有误");
                codes[phone] = code = Random.Shared.Next(1000, 10000).ToString();
                verified.Remove(phone);
                Print("验证码 " + phone + ": " + code);
                return Reply(type, 0, "验证码已发送");
            case "verification":
                phone = S(d, "phoneNumber");
                if (!codes.TryGetValue(phone, out code) || code != S(d, "code")) return Reply(type, 1, "验证码错误");
                verified.Add(phone);
                return Reply(type, 0, "验证成功");
            case "register":
                if (at == "2" || at == "3")
                {
                    string key = at == "2" ? S(u, "qqCode") : S(u, "weChatCode");
                    if (key == string.Empty) return Reply(type, 1, "请重新授权");
                    return Reply(type, 0, "注册成功", FindOrCreate(at, at == "2" ? key : WxOpenid(key)));
                }
                if (Find("1", phone) != null) return Reply(type, 1, "该手机号已注册");
                if (!verified.Remove(phone)) return Reply(type, 1, "请先验证手机号");
                passwords[phone] = S(u, "password");
                return Reply(type, 0, "注册成功", FindOrCreate("1", phone));
            case "changePassword":
                if (Find("1", phone) == null) return Reply(type, 1, "账号不存在");
                if (!verified.Remove(phone)) return Reply(type, 1, "请先验证手机号");
                passwords[phone] = S(u, "newPassword");
                return Reply(type, 0, "密码修改成功");
            case "login":
                if (at == "2")
                {
                    code = S(u, "qqCode");
                    if (code == string.Empty) return Reply(type, 1, "请重新授权", new { accountType = "2" });
                    return Reply(type, 0, "登录成功", FindOrCreate("2", code));
                }
                if (at == "3")
                {
                    code = S(u, "weCharCode");
                    if (code != string.Empty) return Reply(type, 0, "登录成功", FindOrCreate("3", WxOpenid(code)));
                    acc = Find("3", S(u, "weCharOpenid")) ?? FindWeChat(S(u, "weChatCode"));
                    if (acc == null) return Reply(type, 1, "请重新授权", new { accountType = "3" });
                    return Reply(type, 0, "登录成功", acc);
                }
                acc = Find("1", phone);
                pw = S(u, "password");
                code = S(u, "verifyCode");
                if (pw != string.Empty)
                {
                    if (acc == null) return Reply(type, 1, "账号不存在");
                    if (passwords.GetValueOrDefault(phone) != pw) return Reply(type, 1, "账号或密码错误");
                    return Reply(type, 0, "登录成功", acc);
                }
                if (code == string.Empty) return Reply(type, 1, "请输入密码");
                if (codes.GetValueOrDefault(phone) != code) return Reply(type, 1, "验证码错误");
                return Reply(type, 0, "登录成功", FindOrCreate("1", phone));
            case "getLoginState":
                acc = at == "2" ? Find("2", S(u, "qqCode")) : null;
                if (at == "3") acc = FindWeChat(S(u, "weChatCode"));
                return acc == null ? Reply(type, 1, "未登录") : Reply(type, 0, "已登录", acc);
            case "completeUser":
                acc = accounts.Find(a => a.userId == S(u, "userId"));
                if (acc == null) return Reply(type, 1, "用户不存在");
                acc.userSex = S(u, "userSex");
                acc.userAddrProvince = S(u, "userAddrProvince");
                acc.userAddrCity = S(u, "userAddrCity");
                acc.userGrade = S(u, "userGrade");
                acc.userName = S(u, "userName");
                acc.isNeedComplete = "false";
                return Reply(type, 0, "资料已保存", acc);
            case "getPlayUrl":
                code = S(O(d, "videoInfo"), "id");
                if (VideoFile(code) == null) return Reply(type, 1, "视频不存在");
                return Reply(type, 0, "成功", new { playUrl = (Settings.VideoBase ?? "http://127.0.0.1:" + HttpPort + "/video/") + code + ".mp4" });
            case "getPlayList":
                JObject vi = O(d, "videoInfo");
                code = S(vi, "videoId");
                if (VideoFile(code) == null) return Reply(type, 1, "视频不存在");
                int.TryParse(S(vi, "videoType"), out int videoType);
                return Reply(type, 0, "成功", new { videoId = code, videoName = S(vi, "videoName"), videoType });
            case "saveVideoInfo":
                return Reply(type, 0, "保存成功", Keep(progress, O(d, "videoStudyInfo"), "videoStudyInfoId", "videoId", "isBuy", "isLearn"));
            case "getVideoInfoList":
                code = S(d, "userId");
                return Reply(type, 0, "成功", progress.Where(p => S(p, "userId") == code).ToArray());
            case "saveFeedBack":
                return Reply(type, 0, "反馈已提交", Keep(feedback, O(d, "feedBack"), "feedBackId", null, "title", "content"));
            case "getFeedBack":
                code = S(O(d, "feedBack"), "userId");
                return Reply(type, 0, "成功", feedback.Where(p => S(p, "userId") == code).ToArray());
            default:
                return Reply(type, 1, "未知请求");
        }
    }

    // Stores a copy of the item's fields, giving it an id if it has none; with a same key (per
    // user) the older item is replaced and its id kept.
    JObject Keep(List<JObject> list, JObject src, string idField, string keyField, params string[] fields)
    {
        JObject item = new JObject();
        foreach (string f in fields.Append("userId").Append(keyField).Append(idField))
            if (f != null) item[f] = S(src, f);
        JObject old = keyField == null ? null : list.Find(p => S(p, "userId") == S(item, "userId") && S(p, keyField) == S(item, keyField));
        if (old != null) list.Remove(old);
        if (S(item, idField) == string.Empty) item[idField] = old != null ? S(old, idField) : (++lastItem).ToString();
        list.Add(item);
        return item;
    }
}
