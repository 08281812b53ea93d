/*
 * Mutable record of an id, an IP address string and public key bytes, which default to empty.
 */
namespace CalleTro.DeviceApiHub.Contracts.Models
{
    public class Certificate
    {
        public int Id { get; set; }
        public string Ip { get; set; } = "";
        public byte[] PublicKey { get; set; } = [];
    }
}
