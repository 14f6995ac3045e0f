/*
 * Starts the native iOS camera in one of four ways and records in the shared mode whether the
 * listener should load the captured photo into a texture. Each launcher does nothing on other
 * platforms. It sets mode before the native call so the result callback sees the right value.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace CameraShot
{
    public class IOSCameraShot
    {
        /// <summary>
        /// The native arguments are, in order, the edit flag, the front-camera flag and the maximum
        /// duration; every call here passes false for the front camera.
        /// </summary>
        [DllImport("__Internal")]
        private static extern void _OpenCamera(bool isEdit, bool isFrontCamera, int duration);

        [DllImport("__Internal")]
        private static extern void _GetImageFromCamera(bool isEdit, bool isFrontCamera, int duration);

        [DllImport("__Internal")]
        private static extern void _GetVideoFromCamera(bool isEdit, bool isFrontCamera, int duration);

        public static void LaunchCamera()
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                CameraShot.mode = 0;
                _OpenCamera(false, false, 0);
            }
        }

        public static void LaunchCameraForImageCapture(bool cropping)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                CameraShot.mode = 0;
                _GetImageFromCamera(cropping, false, 0);
            }
        }

        public static void LaunchCameraForVideoCapture(int maxDuration)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                CameraShot.mode = 0;
                _GetVideoFromCamera(false, false, maxDuration);
            }
        }

        public static void GetTexture2DFromCamera(bool cropping)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // Only this launcher sets mode 1.
                CameraShot.mode = 1;
                _GetImageFromCamera(cropping, false, 0);
            }
        }
    }
}
