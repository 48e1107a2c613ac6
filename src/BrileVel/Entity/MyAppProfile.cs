/*
 * Locally saved login profile; its presence marks the user as registered.
 */
namespace BrileVel.Entity
{
    public class MyAppProfile
    {
        public int Logincount { get; set; }
        public string Password { get; set; }
        public PasswodType Pwdtype { get; set; }
    }
}
