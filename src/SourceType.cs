//视频资源
public enum SourceType
{
    //持久化数据源
    Persistent,
    //真实data数据源
    Data,
    //流媒体数据源
    Streaming
}
