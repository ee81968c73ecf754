/*
 * Static helpers that each turn their arguments into one JSON-style request with single-quoted
 * keys and values, passing every argument through Esc. Each writes the text into a new ByteBuffer
 * as a length-prefixed UTF-8 string and gives the buffer to the SocketClient singleton to send.
 * The top-level type field names the request, and accountType carries '1' for phone, '2' for QQ
 * and '3' for WeChat. Init asks the client to connect and OnDestroy asks it to drop the
 * connection. Because the class is not a MonoBehaviour, Unity never calls OnDestroy itself.
 */
using UnityEngine;
using SimpleJSON;
using UnityEngine.UI;
using System.Text;

public class ServerEvent
{
    private static string Esc(string v)
    {
        if (v == null) return string.Empty;
        // Capacity starts at the input length; escapes only lengthen the text, so the builder may
        // grow past it.
        StringBuilder sb = new StringBuilder(v.Length);
        foreach (char c in v)
        {
            switch (c)
            {
                case '\\': sb.Append("\\\\"); break;
                case '\'': sb.Append("\\'"); break;
                case '\n': sb.Append("\\n"); break;
                case '\r': sb.Append("\\r"); break;
                case '\t': sb.Append("\\t"); break;
                default:
                    // "x4" pads to four lowercase hex digits, so char 27 gives 001b.
                    if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4"));
                    else sb.Append(c);
                    break;
            }
        }
        return sb.ToString();
    }
    /// <summary>
    /// 初始化
    /// </summary>
    public static void Init()
    {
        SocketClient.GetInstance().SendConnect();//启动客户端连接服务
    }

    /// <summary>
    /// 发送数据
    /// </summary>
    public static void SendData()
    {
        // Each request gets its own fresh build-mode buffer; nothing is shared between calls.
        ByteBuffer buffer = new ByteBuffer();
        // The payload is a fixed literal rather than built from arguments, so Esc is not involved.
        buffer.WriteString("{type:'login',data:{user:{username:'sdadasd',password:'9999999999999999999'}}}");//客户端发送的数据格式为 JSon
        SocketClient.GetInstance().SendMessage(buffer);//让客户端发送要说的话
    }

    public static void Register(AccountType at, string _username, string _password)
    {
        Debug.Log(_username);
        // Only the phone account type sends anything here; QQ and WeChat registration go through
        // the two-argument overload.
        if (at == AccountType.phone)
        {
            ByteBuffer buffer = new ByteBuffer();
            // Escaping each value before concatenation keeps a quote inside a password from ending
            // the field early.
            string sendMsg = "{type:'register',data:{user:{phoneNumber:'" + Esc(_username) + "',password:'" + Esc(_password) + "',accountType:'1'}}}";
            buffer.WriteString(sendMsg);//客户端发送的数据格式为 JSon
            SocketClient.GetInstance().SendMessage(buffer);//让客户端发送要说的话
        }
    }

    public static void Changepassword(string _username, string _password)
    {
        ByteBuffer buffer = new ByteBuffer();
        // Unlike Register, the key is newPassword and no accountType is included.
        string sendMsg = "{type:'changePassword',data:{user:{phoneNumber:'" + Esc(_username) + "',newPassword:'" + Esc(_password) + "'}}}";
        buffer.WriteString(sendMsg);//客户端发送的数据格式为 JSon
        SocketClient.GetInstance().SendMessage(buffer);//让客户端发送要说的话
    }

    public static void Register(AccountType at,string _userID)
    {
        ByteBuffer buffer = new ByteBuffer();
        string sendMsg = string.Empty;
        // For account types other than qq and weChat, sendMsg stays empty yet is still written and
        // sent, as a zero-length string with a 0 prefix.
        switch (at) {
            case AccountType.qq:
                sendMsg = "{type:'register',data:{user:{qqCode:'" + Esc(_userID) + "',accountType:'2'}}}";
                break;
            case AccountType.weChat:
                sendMsg = "{type:'register',data:{user:{weChatCode:'" + Esc(_userID) + "',accountType:'3'}}}";
                break;
        }
        buffer.WriteString(sendMsg);//客户端发送的数据格式为 JSon
        SocketClient.GetInstance().SendMessage(buffer);//让客户端发送要说的话
    }

    /// <summary>
    /// 输入id登陆
    /// </summary>
    /// <param name="_userID"></param>
    /// <param name="_phoneAdress"></param>
    /// <param name="at"></param>
    public static void Login(string _userID, string _phoneAdress, AccountType at)
    {
        ByteBuffer buffer = new ByteBuffer();
        string sendMsg = string.Empty;
        // Same rule as the QQ/WeChat Register: for phone or any other type, an empty message is
        // still sent.
        switch (at)
        {
            case AccountType.qq:
                // The phone address is escaped and sent alongside the QQ code; the WeChat branch
                // differs only in its key and accountType '3'.
                sendMsg = "{type:'login',data:{user:{qqCode:'" + Esc(_userID) + "',phoneAdress:'" + Esc(_phoneAdress) + "',accountType:'2'}}}";
                break;
            case AccountType.weChat:
                sendMsg = "{type:'login',data:{user:{weChatCode:'" + Esc(_userID) + "',phoneAdress:'" + Esc(_phoneAdress) + "',accountType:'3'}}}";
                break;
            default:
                break;
        }
        buffer.WriteString(sendMsg);//客户端发送的数据格式为 JSon
        SocketClient.GetInstance().SendMessage(buffer);//让客户端发送要说的话
    }

    /// <summary>
    /// 获得登陆状态
    /// </summary>
    /// <param name="_userID"></param>
    /// <param name="_phoneAdress"></param>
    /// <param name="at"></param>
    public static void GetLoginState(string _userID, string _phoneAdress, AccountType at)
    {
        ByteBuffer buffer = new ByteBuffer();
        string sendMsg = string.Empty;
        // Builds the same user fields as Login, but with type getLoginState.
        switch (at)
        {
            case AccountType.qq:
                sendMsg = "{type:'getLoginState',data:{user:{qqCode:'" + Esc(_userID) + "',phoneAdress:'" + Esc(_phoneAdress) + "',accountType:'2'}}}";
                break;
            case AccountType.weChat:
                sendMsg = "{type:'getLoginState',data:{user:{weChatCode:'" + Esc(_userID) + "',phoneAdress:'" + Esc(_phoneAdress) + "',accountType:'3'}}}";
                break;
            default:
                break;
        }
        buffer.WriteString(sendMsg);//客户端发送的数据格式为 JSon
        SocketClient.GetInstance().SendMessage(buffer);//让客户端发送要说的话
    }

    /// <summary>
    /// _type defaults to "0" and is sent as the data-level 'type', separate from the top-level
    /// getMessageCode type.
    /// </summary>
    public static void GetMessageCode(string _phoneNumber, string _type = "0")
    {
        ByteBuffer buffer = new ByteBuffer();
        string sendMsg = "{type:'getMessageCode',data:{phoneNumber:'" + Esc(_phoneNumber) + "','type':'" + Esc(_type) + "'}}";
        buffer.WriteString(sendMsg);//客户端发送的数据格式为 JSon
        SocketClient.GetInstance().SendMessage(buffer);//让客户端发送要说的话
    }

    public static void Verification(string _phoneNumber, string _code, string _type = "0")
    {
        ByteBuffer buffer = new ByteBuffer();
        // Here every key is quoted, unlike the unquoted keys in most other requests.
        string sendMsg = "{ 'type':'verification','data':{ 'phoneNumber':'" + Esc(_phoneNumber) + "','code':'" + Esc(_code) + "','type':'" + Esc(_type) + "'}}";

        buffer.WriteString(sendMsg);//客户端发送的数据格式为 JSon
        SocketClient.GetInstance().SendMessage(buffer);//让客户端发送要说的话
    }

    /// <summary>
    /// accountType arrives as a string and is passed through as given. A null verifyCode goes
    /// through Esc as an empty string, so verifyCode:'' is sent.
    /// </summary>
    public static void ShouJiLogin(string phoneNumber, string password, string accountType, string verifyCode = null)
    {
        ByteBuffer buffer = new ByteBuffer();
        string sendMsg = "{type:'login',data:{user:{ phoneNumber:'" + Esc(phoneNumber) + "',password:'" + Esc(password) + "',accountType:'" + Esc(accountType) + "',verifyCode:'" + Esc(verifyCode) + "'}}}";
        buffer.WriteString(sendMsg);
        SocketClient.GetInstance().SendMessage(buffer);
    }


    /// <summary>
    /// Sends the same message as GetLoginState with AccountType.qq.
    /// </summary>
    public static void QQ_Login(string id, string _phoneAdress)
    {
        ByteBuffer buffer = new ByteBuffer();
        string sendMsg = "{type:'getLoginState',data:{user:{qqCode:'" + Esc(id) + "',phoneAdress:'" + Esc(_phoneAdress) + "',accountType:'2'}}}";
        buffer.WriteString(sendMsg);//客户端发送的数据格式为 JSon
        SocketClient.GetInstance().SendMessage(buffer);//让客户端发送要说的话
    }

    /// <summary>
    /// Sends the same message as Login with AccountType.qq.
    /// </summary>
    public static void QQ_First_Login(string id, string _phoneAdress)
    {
        ByteBuffer buffer = new ByteBuffer();
        string sendMsg = "{type:'login',data:{user:{qqCode:'" + Esc(id) + "',phoneAdress:'" + Esc(_phoneAdress) + "',accountType:'2'}}}";
        buffer.WriteString(sendMsg);//客户端发送的数据格式为 JSon
        SocketClient.GetInstance().SendMessage(buffer);//让客户端发送要说的话
    }

    /// <summary>
    /// Uses the keys weCharCode and weCharOpenid, not the weChatCode key used by Login and
    /// Register.
    /// </summary>
    public static void WeiXin_Login(string code, string openid)
    {
        ByteBuffer buffer = new ByteBuffer();
        string sendMsg = "{type:'login',data:{user:{ weCharCode:'" + Esc(code) + "',weCharOpenid:'" + Esc(openid) + "',accountType:'3'}}}";
        buffer.WriteString(sendMsg);//客户端发送的数据格式为 JSon
        SocketClient.GetInstance().SendMessage(buffer);//让客户端发送要说的话
    }

    /// <summary>
    /// 点播 点直播获得视频播放地址
    /// </summary>
    /// <param name="_videoId"></param>
    /// <param name="_videoName"></param>
    /// <param name="_videoType"></param>
    public static void GetPlayUrl(string _videoId, string _videoName, string _videoType)
    {
        ByteBuffer buffer = new ByteBuffer();
        // The id goes under the key 'id', while GetPlayList sends it under 'videoId'.
        string sendMsg = "{'type':'getPlayUrl','data':{'videoInfo':{'id':'" + Esc(_videoId) + "','videoName':'" + Esc(_videoName) + "','videoType':'" + Esc(_videoType) + "'}}}";
        buffer.WriteString(sendMsg);//客户端发送的数据格式为 JSon
        SocketClient.GetInstance().SendMessage(buffer);//让客户端发送要说的话
    }

    /// <summary>
    /// 点直播 点录播获得视频播放列表（也可以获得直播的，不过在直播处返回null）
    /// </summary>
    /// <param name="_videoId"></param>
    /// <param name="_videoName"></param>
    /// <param name="_videoType"></param>
    public static void GetPlayList(string _videoId, string _videoName, string _videoType)
    {
        ByteBuffer buffer = new ByteBuffer();
        // Carries the same three values as GetPlayUrl, under type getPlayList.
        string sendMsg = "{'type':'getPlayList','data':{'videoInfo':{'videoId':'" + Esc(_videoId) + "','videoName':'" + Esc(_videoName) + "','videoType':'" + Esc(_videoType) + "'}}}";
        buffer.WriteString(sendMsg);//客户端发送的数据格式为 JSon
        SocketClient.GetInstance().SendMessage(buffer);//让客户端发送要说的话
    }

    /// <summary>
    /// 点录播 点购买课程后进入观看录播界面保存视频信息
    /// </summary>
    /// <param name="_videoStudyInfoId"></param>
    /// <param name="_userId"></param>
    /// <param name="_videoId"></param>
    /// <param name="_isBuy"></param>
    /// <param name="_isLearn"></param>
    public static void SaveVideoInfo(string _videoStudyInfoId, string _userId, string _videoId, string _isBuy, string _isLearn)
    {
        ByteBuffer buffer = new ByteBuffer();
        // isBuy and isLearn are quoted strings like every other value.
        string sendMsg = "{'type':'saveVideoInfo','data':{'videoStudyInfo':{'videoStudyInfoId':'" + Esc(_videoStudyInfoId) + "','userId':'" + Esc(_userId) + "','videoId':'" + Esc(_videoId) + "','isBuy':'" + Esc(_isBuy) + "','isLearn':'" + Esc(_isLearn) + "'}}}";
        buffer.WriteString(sendMsg);//客户端发送的数据格式为 JSon
        SocketClient.GetInstance().SendMessage(buffer);//让客户端发送要说的话
    }

    /// <summary>
    /// 获得观看列表
    /// </summary>
    /// <param name="_userId"></param>
    public static void GetVideoInfoList(string _userId)
    {
        ByteBuffer buffer = new ByteBuffer();
        // Only the user id is sent, placed directly under data with no wrapping object.
        string sendMsg = "{ 'type':'getVideoInfoList','data':{ 'userId':'" + Esc(_userId) + "'}}";
        buffer.WriteString(sendMsg);//客户端发送的数据格式为 JSon
        SocketClient.GetInstance().SendMessage(buffer);//让客户端发送要说的话
    }

    /// <summary>
    /// 保存用户反馈
    /// </summary>
    /// <param name="_feedBackId"></param>
    /// <param name="_title"></param>
    /// <param name="_content"></param>
    /// <param name="_userId"></param>
    public static void SaveFeedBack(string _feedBackId, string _title, string _content, string _userId)
    {
        ByteBuffer buffer = new ByteBuffer();
        string sendMsg = "{'type':'saveFeedBack','data':{'feedBack':{'feedBackId':'" + Esc(_feedBackId) + "','title':'" + Esc(_title) + "','content':'" + Esc(_content) + "','userId':'" + Esc(_userId) + "'}}}";
        buffer.WriteString(sendMsg);//客户端发送的数据格式为 JSon
        SocketClient.GetInstance().SendMessage(buffer);//让客户端发送要说的话
    }

    /// <summary>
    /// 获得用户反馈
    /// </summary>
    /// <param name="_feedBackId"></param>
    /// <param name="_title"></param>
    /// <param name="_content"></param>
    /// <param name="_userId"></param>
    public static void GetFeedBack(string _feedBackId, string _title, string _content, string _userId)
    {
        ByteBuffer buffer = new ByteBuffer();
        // Same fields and shape as SaveFeedBack; only the type differs.
        string sendMsg = "{'type':'getFeedBack','data':{'feedBack':{'feedBackId':'" + Esc(_feedBackId) + "','title':'" + Esc(_title) + "','content':'" + Esc(_content) + "','userId':'" + Esc(_userId) + "'}}}";
        buffer.WriteString(sendMsg);//客户端发送的数据格式为 JSon
        SocketClient.GetInstance().SendMessage(buffer);//让客户端发送要说的话
    }

    /// <summary>
    /// 完善个人信息
    /// </summary>
    /// <param name="id"></param>
    /// <param name="userSex"></param>
    /// <param name="userAddrProvince"></param>
    /// <param name="userAddrCity"></param>
    /// <param name="userGrade"></param>
    /// <param name="userName"></param>
    /// <param name="userAge"></param>
    public static void CompleteUser(string id, string userSex = "", string userAddrProvince = "", string userAddrCity = "", string userGrade = "", string userName = "", string userAge = "")
    {
        ByteBuffer buffer = new ByteBuffer();
        // Omitted optional fields default to empty strings and are still sent, for example as
        // userSex:''.
        string sendMsg = "{type:'completeUser',data:{user:{userId:'" + Esc(id) + "',userSex:'" + Esc(userSex) + "',userAddrProvince:'" + Esc(userAddrProvince) + "',userAddrCity:'" + Esc(userAddrCity) + "',userGrade:'" + Esc(userGrade) + "',userName:'" + Esc(userName) + "',userAge:'" + Esc(userAge) + "'}}}";
        buffer.WriteString(sendMsg);  //客户端发送的数据格式为 JSon
        SocketClient.GetInstance().SendMessage(buffer);//让客户端发送要说的话
    }
    public static void OnDestroy()
    {
        SocketClient.GetInstance().OnRemove();//退出客户端链接
    }
}
