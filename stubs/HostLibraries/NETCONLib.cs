/*
 * Stand-in for Windows' connection-sharing type library (NETCONLib): declarations only, with the
 * members that QBConnectivity.cs calls. The sharing manager is obtained through COM, which Mono
 * cannot activate, so nothing implements these interfaces here.
 */
using System.Collections;

namespace NETCONLib
{
    public interface INetSharingManager
    {
        INetSharingEveryConnectionCollection EnumEveryConnection { get; }
        INetSharingConfiguration get_INetSharingConfigurationForINetConnection(INetConnection connection);
    }

    public interface INetSharingEveryConnectionCollection : IEnumerable
    {
    }

    public interface INetConnection
    {
    }

    public interface INetSharingConfiguration
    {
        bool SharingEnabled { get; }
    }
}
