// Stand-in for the SmartFoxServer 2X client's utilities (Sfs2X.Util): ByteArray and the connection ConfigData.
namespace Sfs2X.Util
{
    public class ByteArray
    {
        public ByteArray()
        {
        }

        public ByteArray(byte[] bytes)
        {
            Bytes = bytes;
        }

        public byte[] Bytes { get; set; } = new byte[0];
        public int Length => Bytes.Length;
    }

    public class ConfigData
    {
        public string Host { get; set; } = "127.0.0.1";
        public int Port { get; set; } = 9933;
        public string UdpHost { get; set; } = "127.0.0.1";
        public int UdpPort { get; set; } = 9933;
        public string Zone { get; set; }
        public bool Debug { get; set; }
    }
}
