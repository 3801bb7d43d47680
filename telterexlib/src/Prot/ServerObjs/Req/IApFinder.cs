namespace Prot.ServerObjs.Req
{
    /// <summary>
    /// Implementations map a raw MAC address to the matching APInfo entry.
    /// </summary>
    public interface IApFinder
    {
        Prot.ServerObjs.Req.APInfo FindAPInList(byte[] _MacAddr);
    }
}
