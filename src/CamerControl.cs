/*
 * Takes in-app screenshots of the AR view and lets the player view, share, save or discard them.
 * Photo hides the main UI, then a coroutine waits a second and for the end of a frame, reads the
 * whole screen into photoTexture and a sprite, and shows them in the photo view. CloseObjMain and
 * Deleat free that texture and sprite, restore the main UI and resume the active webcam texture.
 * Save hands photoTexture to the Android gallery plugin for one callback per save.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using UnityEngine.UI;
using System;

public class CamerControl : MonoBehaviour
{

    WebCamTexture frontWebcamTexture;
    WebCamTexture rearWebcamTexture;
    WebCamDevice[] devices;

    [HideInInspector]
    public WebCamTexture activeCam;

    /// <summary>
    /// Set in Awake; ARSceneUI.CameraBehindClick reaches Photo through it.
    /// </summary>
    public static CamerControl instance;

    public AudioClip ButtonClip;

    public bool isForward = false;
    /// <summary>
    /// While this is true, Photo and ExchangeCamera return at once; Info toggles it.
    /// </summary>
    public bool info_is_visible = false;

    //info
    public GameObject ObjMain;
    public GameObject ObjPhoto;

    Texture2D photoTexture;
    Sprite photoSprite;

    //Screenshot
    public Image texture_pothto;

    //Cutout
    public Vector2 cutoutPosition;
    public Vector2 cutoutSize;

    void Awake()
    {
        instance = this;
        // The cutout is centred on the screen and covers 93.75% of its width and 79.375% of its
        // height; on a 1080x1920 screen that is a 1012.5 x 1524 area centred at (540, 960).
        cutoutPosition.x = Screen.width / 2f;
        cutoutPosition.y = Screen.height / 2f;

        cutoutSize.x = 0.9375f * Screen.width;
        cutoutSize.y = 0.79375f * Screen.height;
    }

    private void PlayCamera()
    {
        if (activeCam != null)
        {
            activeCam.Play();
        }
    }

    private void PauseCamera()
    {
        if (activeCam != null)
        {
            activeCam.Pause();
        }
    }

    private bool HasFrontCamera()
    {
        // The editor reports no front camera, so ExchangeCamera does nothing there.
        if (Application.isEditor)
        {
            return false;
        }

        return frontWebcamTexture.deviceName != string.Empty;
    }

    public void ExchangeCamera()
    {
        if (info_is_visible)
        {
            return;
        }

        if (activeCam == null)
        {
            return;
        }

        if (!HasFrontCamera())
        {
            return;
        }

        if (activeCam != null)
        {
            // The current texture is stopped before the other one plays, and the swap is between
            // the two stored textures.
            activeCam.Stop();
            if (activeCam == frontWebcamTexture)
            {
                activeCam = rearWebcamTexture;
            }
            else
            {
                activeCam = frontWebcamTexture;
            }
            activeCam.Play();
        }
    }

    public void Info()
    {
        if (info_is_visible)
        {
            info_is_visible = false;
        }
        else
        {
            info_is_visible = true;
        }
    }

    public void Photo()
    {
        if (info_is_visible)
        {
            return;
        }

        if (ObjMain != null)
        {
            // Hidden first so the main UI stays out of the screenshot the coroutine takes.
            ObjMain.SetActive(false);
        }

        SaveImage();

        // Runs right away, while the capture itself happens about a second later in the coroutine.
        PauseCamera();
    }

    private void WaitSaveImage()
    {
        if (ObjPhoto != null)
        {
            ObjPhoto.SetActive(true);
        }

        if (photoTexture != null)
        {
            texture_pothto.sprite = photoSprite;
        }
    }

    public void CloseObjMain()
    {
        if (ObjMain != null)
        {
            ObjMain.SetActive(true);
        }

        if (ObjPhoto != null)
        {
            ObjPhoto.SetActive(false);
        }

        if (photoTexture != null)
        {
            // Destroying photoTexture leaves a destroyed object whose Unity null check still
            // succeeds, so Share and Save see it as absent until the next capture.
            Destroy(photoTexture);
        }

        if (photoSprite != null)
        {
            Destroy(photoSprite);
        }

        // Resumes the webcam texture that Photo paused.
        PlayCamera();

    }

    public void Deleat()
    {
        if (photoTexture != null)
        {
            Destroy(photoTexture);
        }

        CloseObjMain();
    }

    public void Share()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        // A destroyed texture also fails this check, so sharing after the photo view closes does
        // nothing.
        if (photoTexture != null)
        {
            AndroidSocialGate.StartShareIntent("Share to Friends", "I found a AR Game,the link is https://play.google.com/store/apps/details?id=" + Application.identifier + " . Wish play with you.Come join me!", photoTexture);
        }
    }



    public void SaveImage()
    {
        StartCoroutine(getTexture2d());
    }

    IEnumerator getTexture2d()
    {
        // The end-of-frame wait comes after the delay so that ReadPixels reads a fully rendered
        // frame.
        yield return new WaitForSeconds(1f);
        //Get the current screen shot without menu button
        yield return new WaitForEndOfFrame();

        //create the screen-sized texture
        photoTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

        // Copies the full screen from the current render target, and Apply uploads the pixels so
        // the sprite can show them.
        photoTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
        photoTexture.Apply();

        // A pivot of (0,0) is the sprite's bottom-left corner.
        photoSprite = Sprite.Create(photoTexture, new Rect(0, 0, Screen.width, Screen.height), new Vector2(0, 0));

        WaitSaveImage();
    }

    private void OnDestroy()
    {
        print("Script was destroyed");

        // Removes any handler still subscribed by a save whose callback never arrived.
        if (SA.Common.Pattern.Singleton<AndroidCamera>.Instance != null)
        {
            SA.Common.Pattern.Singleton<AndroidCamera>.Instance.OnImageSaved -= OnImageSaved;
        }

        if (frontWebcamTexture != null)
        {
            frontWebcamTexture.Stop();
            frontWebcamTexture = null;
        }

        if (rearWebcamTexture != null)
        {
            rearWebcamTexture.Stop();
            rearWebcamTexture = null;
        }

        activeCam = null;
    }

    // Save to Gallery
    public void Save()
    {
        AudioManager.Instance.PlaySound(ButtonClip);
        SaveImageToGalalry(photoTexture);
    }

    public void SaveImageToGalalry(Texture2D image)
    {
        // Off Android nothing is saved and no popup appears.
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        // Each save adds one subscription and each OnImageSaved call removes one, so one handler
        // call follows each finished save.
        SA.Common.Pattern.Singleton<AndroidCamera>.Instance.OnImageSaved += OnImageSaved;
        SA.Common.Pattern.Singleton<AndroidCamera>.Instance.SaveImageToGallery(image, "Screenshot");
    }

    void OnImageSaved(GallerySaveResult result)
    {
        SA.Common.Pattern.Singleton<AndroidCamera>.Instance.OnImageSaved -= OnImageSaved;

        if (result.IsSucceeded)
        {
            // Both outcomes show a popup and set a status line.
            AN_PoupsProxy.showMessage("Saved", "Image saved to gallery \nPath: " + result.imagePath);
            SA_StatusBar.text = "Image saved to gallery";
        }
        else
        {
            AN_PoupsProxy.showMessage("Failed", " Please check the write external storage permissions");
            SA_StatusBar.text = "Image save to gallery failed";
        }

    }
}
