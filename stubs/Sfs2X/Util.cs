// Stand-in for the SmartFoxServer 2X client's utilities (Sfs2X.Util): ByteArray and the connection ConfigData.
namespace Sfs2X.Util
{
    public class ByteArray
    {
        public byte[] Bytes { get; set; } = new byte[0];
    }

    public class ConfigData
    {
        public string Host { get; set; } = "127.0.0.1";
        public int Port { get; set; } = 9933;
        public string Zone { get; set; }
    }
}
