// Stand-in for the Android Native plug-in: the phone's share sheet and pop-ups are printed, and
// the gallery is a folder (ANDROID_GALLERY) that pictures are written into as PPM image files.
using System;
using System.IO;
using System.Text;
using UnityEngine;

public static class AndroidSocialGate
{
    public static event Action<bool, string> OnShareIntentCallback;

    public static void StartShareIntent(string caption, string message, Texture2D texture = null, string packageNamePattern = "")
    {
        Debug.Log($"Share sheet \"{caption}\": {message}" + (texture ? " with the picture " + texture.name : ""));
        OnShareIntentCallback?.Invoke(true, packageNamePattern);
    }
}

public class AndroidCamera : SA.Common.Pattern.Singleton<AndroidCamera>
{
    public event Action<GallerySaveResult> OnImageSaved;

    // A picture that is gone or can't be written is reported as failed.
    public void SaveImageToGallery(Texture2D image, string fileName)
    {
        var result = new GallerySaveResult();
        try
        {
            if (!image)
            {
                throw new ArgumentException("there is no picture");
            }
            string folder = Settings.Get("ANDROID_GALLERY", "Gallery");
            Directory.CreateDirectory(folder);
            result.imagePath = Path.GetFullPath(Path.Combine(folder, $"{fileName}_{DateTime.Now:yyyyMMdd_HHmmss_fff}.ppm"));
            using (var file = File.Create(result.imagePath))
            {
                file.Write(Encoding.ASCII.GetBytes($"P6\n{image.width} {image.height}\n255\n"));
                file.Write(new byte[image.width * image.height * 3]);
            }
            result.IsSucceeded = true;
        }
        catch (Exception e)
        {
            Debug.LogWarning("Gallery: " + e.Message);
        }
        OnImageSaved?.Invoke(result);
    }
}

public class GallerySaveResult : SA.Common.Models.Result
{
    public string imagePath;
}

public static class AN_PoupsProxy
{
    public static void showMessage(string title, string message) => Debug.Log($"Pop-up \"{title}\": {message}");
}

public static class SA_StatusBar
{
    public static string text;
}

namespace SA.Common.Models
{
    public class Result
    {
        public bool IsSucceeded { get; internal set; }
    }
}

namespace SA.Common.Pattern
{
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T instance;

        // The one T, made on a new object kept across scenes the first time it is asked for.
        public static T Instance
        {
            get
            {
                if (!instance)
                {
                    var holder = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(holder);
                    instance = holder.AddComponent<T>();
                }
                return instance;
            }
        }
    }
}
