/*
 * Plain data object filled from the server's result.data by ArUtils.SaveAppInfo and stored
 * encrypted as JSON.
 */
namespace BrileVel.Entity
{
    public class AppInfo
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Identifier { get; set; }
        public string Desc { get; set; }
        public string Downlink { get; set; }
        public int Asstatus { get; set; }
        public string Secretkey { get; set; }
    }
}
