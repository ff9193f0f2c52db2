/*
 * Empty interface that declares no members; only its type carries meaning.
 */
namespace SolvaLin.Extra_Permissions
{
    public interface IBluetoothPlatformPermissions
    {
    }
}
