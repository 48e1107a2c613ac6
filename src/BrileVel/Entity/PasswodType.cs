namespace BrileVel.Entity
{
    // 服务器返回的passwordtype
    public enum PasswodType
    {
    }
}
