/*
 * Shared capture mode, where 1 requests texture loading after a photo.
 */
namespace CameraShot
{
    public class CameraShot
    {
        public static short mode = 0;
    }
}
