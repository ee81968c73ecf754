public enum CheckUpdateState
{
    init, //未开始
    check, //检测更新中
    load, //资源下载中
    inited //资源已下载
}
