/*
 * Network placement modes used by EC2Options.NetworkMode, where the default is NetworkInterface.
 * Each member has an explicit number.
 */
namespace Dominio.RotinasAutomaticas.Core.DomainModel.Enums;

public enum ENetworkMode
{
    NetworkInterface = 0,

    InstanceLevelSubnet = 1,

    LaunchTemplate = 2
}
