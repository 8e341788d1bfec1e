/*
 * Device permission kinds: phone, camera, storage and location.
 */
namespace Garledor.Helpers
{
    public enum GarledorPermission
    {
        Phone,
        Camera,
        Storage,
        Location
    }
}
