/// <summary>
/// 步骤类型
/// </summary>
public enum StepType
{
    文本内容, //文本
    图片资源, //图片链接
    播放视频, //视频链接
    答题 //问题
}
