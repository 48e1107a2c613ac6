/*
 * Names four states of card recognition.
 */
namespace BrileVel.Configuration
{
    // 卡片识别状态
    public enum TargetTrackerType
    {
        Nothing,
        OFF,
        AtTarget,
        OffTarget
    }
}
