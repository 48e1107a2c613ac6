namespace BrileVel.Entity
{
    // 消息框按钮回调
    public delegate void Callback();
}
