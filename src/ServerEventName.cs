/// <summary>
/// Server event names; values follow declaration order from 0, so inserting a member shifts every
/// later value.
/// </summary>
public enum ServerEventName
{
    login,
    verificationCode,
    verification,
    register,
    getPlayUrl,
    getPlayList,
    getLoginState,
    getMessageCode,
    changePassword,
    updateCompleted,
    saveFeedBack,
    getFeedBack,
    saveVideoInfo,
    getVideoInfoList,
    UnknowEvent,
    weixinPrePay,
    aliPrePay

}
