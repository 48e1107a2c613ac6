/*
 * Message box kinds, by how many buttons they have.
 */
namespace BrileVel.Entity
{
    public enum MsgBoxType
    {
        none,
        onebutton,
        twobutton
    }
}
