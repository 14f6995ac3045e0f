/*
 * Turns string callbacks from the native camera into static C# events that game code subscribes
 * to. Subscribers attach through the public events, and the handlers on this component raise the
 * matching invoker field. Each handler checks for null first, since invoking an empty delegate
 * would throw. A successful photo always raises the saved event first. Only when the shared mode
 * is 1 and the path is non-empty does it also start a coroutine that reads the file into one
 * reused texture and raises the load event.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

public class CameraShotEventListener : MonoBehaviour
{
    /// <summary>
    /// A single texture is reused for every load, so each onImageLoad subscriber gets the same
    /// object and a later capture overwrites its pixels.
    /// </summary>
    private Texture2D texture;

    public class CameraShotEvents
    {
        public delegate void OnError(string err);

        public delegate void OnImageSaved(string path);

        public delegate void OnImageLoad(string path, Texture2D texture);

        public delegate void OnVideoSaved(string path);

        public delegate void OnCancel();
    }


    public static CameraShotEvents.OnError onErrorInvoker;

    public static event CameraShotEvents.OnError onError
    {
        // On static accessors, Synchronized locks on the type, so concurrent subscribes and
        // unsubscribes do not lose handlers.
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { onErrorInvoker += value; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { onErrorInvoker -= value; }
    }

    public static CameraShotEvents.OnImageLoad onImageLoadInvoker;

    public static event CameraShotEvents.OnImageLoad onImageLoad
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { onImageLoadInvoker += value; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { onImageLoadInvoker -= value; }
    }

    public static CameraShotEvents.OnVideoSaved onVideoSavedInvoker;

    public static event CameraShotEvents.OnVideoSaved onVideoSaved
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { onVideoSavedInvoker += value; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { onVideoSavedInvoker -= value; }
    }

    public static CameraShotEvents.OnImageSaved onImageSavedInvoker;

    public static event CameraShotEvents.OnImageSaved onImageSaved
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { onImageSavedInvoker += value; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { onImageSavedInvoker -= value; }
    }

    public static CameraShotEvents.OnCancel onCancelInvoker;

    public static event CameraShotEvents.OnCancel onCancel
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { onCancelInvoker += value; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { onCancelInvoker -= value; }
    }

    void Awake()
    {
        // The size and format are placeholders, because LoadImage later resizes the texture to the
        // decoded image.
        texture = new Texture2D(8, 8, TextureFormat.PVRTC_RGBA4, false);
    }

    void OnImageSuccess(string path)
    {
        if (onImageSavedInvoker != null)
            onImageSavedInvoker(path);

        // An empty path skips loading, and mode 1 is set only by GetTexture2DFromCamera.
        if (onImageLoadInvoker != null && path != string.Empty && CameraShot.CameraShot.mode == 1)
            StartCoroutine(LoadImage(path));
    }

    void OnImageCancelled(string result)
    {
        if (onCancelInvoker != null)
            onCancelInvoker();
    }

    void OnImageError(string errMsg)
    {
        if (onErrorInvoker != null)
            onErrorInvoker(errMsg);
    }

    void OnVideoSuccess(string path)
    {
        if (onVideoSavedInvoker != null)
            onVideoSavedInvoker(path);
    }

    void OnVideoCancelled(string result)
    {
        if (onCancelInvoker != null)
            onCancelInvoker();
    }

    void OnVideoFailed(string errMsg)
    {
        if (onErrorInvoker != null)
            onErrorInvoker(errMsg);
    }

    void OnErrorEvent(string error)
    {
        if (onErrorInvoker != null)
            onErrorInvoker(error);
    }

    IEnumerator LoadImage(string s)
    {
        // Waits one frame before reading the file.
        yield return true;

        try
        {
            texture.LoadImage(File.ReadAllBytes(s));

            if (onImageLoadInvoker != null)
                onImageLoadInvoker(s, texture);
        }
        catch (Exception e)
        {
            // Read failures, such as a missing file or a null path, are reported through the error
            // event instead of the load event.
            if (onErrorInvoker != null)
                onErrorInvoker(e.Message);
        }

        // Runs after both success and failure.
        GC.Collect();
    }
}
