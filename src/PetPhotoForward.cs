/*
 * Runs a pet photo screen. After webcam permission is granted, it builds one WebCamTexture for a
 * front device and one for a rear device, then plays the one chosen by isForward, and Update keeps
 * feeding that texture to a mesh's material. Photo hides the main UI, pauses the feed and captures
 * the whole screen at end of frame into a texture and sprite shown in a preview panel;
 * CloseObjMain destroys them and resumes the feed. Share and Save hand the captured texture to
 * Android sharing and gallery saving, each through a handler that removes itself when its callback
 * fires. Other buttons pick a pet idle animation or load the AR scene.
 */
using System;
using System.Collections;
using SA.Common.Models;
using SA.Common.Pattern;
using UnityEngine;
using UnityEngine.UI;

public class PetPhotoForward : MonoBehaviour
{
	public Animator playerAnim;

	private WebCamTexture frontWebcamTexture;

	private WebCamTexture rearWebcamTexture;

	private WebCamDevice[] devices;

	[HideInInspector]
	public WebCamTexture activeCam;

	public MeshRenderer camera_texture;

	public static PetPhotoForward instance;

	public bool isForward;

	[Header("UI")]
	public Image[] selectObj;

	[Header("Audio")]
	public AudioClip buttonChip;

	public GameObject ObjMain;

	public GameObject ObjPhoto;

	public Image texture_pothto;

	private Texture2D photoTexture;

	private Sprite photoSprite;

	private void Awake()
	{
		// StartWebCams first yields on the permission request, so activeCam is still null when
		// ChangeTextureSize runs next and it returns early.
		StartCoroutine(StartWebCams());
		ChangeTextureSize();
		instance = this;
	}

	private void Start()
	{
		// Needs an object tagged Player with an Animator, which SetPetAction drives.
		playerAnim = GameObject.FindGameObjectWithTag("Player").GetComponent<Animator>();
	}

	private void OnApplicationQuit()
	{
		// Stores the quit time as DateTime ticks, which are 100-nanosecond units.
		PlayerPrefsKey.ApplicationQuitTime = DateTime.Now.Ticks;
	}

	private IEnumerator StartWebCams()
	{
		yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);
		if (Application.HasUserAuthorization(UserAuthorization.WebCam))
		{
			devices = WebCamTexture.devices;
			string frontName = string.Empty;
			string rearName = string.Empty;
			// When several devices face the same way, the last one listed wins; with no front
			// device frontName stays empty, which HasFrontCamera tests.
			for (int i = 0; i < devices.Length; i++)
			{
				if (devices[i].isFrontFacing)
				{
					frontName = devices[i].name;
				}
				else
				{
					rearName = devices[i].name;
				}
			}
			frontWebcamTexture = new WebCamTexture(frontName);
			rearWebcamTexture = new WebCamTexture(rearName);
			// Both textures start stopped so that only the one chosen below runs.
			frontWebcamTexture.Stop();
			rearWebcamTexture.Stop();
			if (!isForward)
			{
				activeCam = rearWebcamTexture;
			}
			else
			{
				activeCam = frontWebcamTexture;
			}
			Debug.Log("activeCam = " + (activeCam == rearWebcamTexture));
			PlayCamera();
		}
	}

	private void PlayCamera()
	{
		if (activeCam != null)
		{
			activeCam.Play();
			ChangeTextureSize();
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
		// In the editor this always reports no front camera, so ExchangeCamera does nothing there.
		if (Application.isEditor)
		{
			return false;
		}
		return frontWebcamTexture.deviceName != string.Empty;
	}

	public void ExchangeCamera()
	{
		if (activeCam != null && HasFrontCamera())
		{
			if (activeCam != null)
			{
				activeCam.Stop();
				// Toggles between the two: from front it goes to rear, from anything else to
				// front. Stopping first means only one device runs at a time.
				activeCam = activeCam != frontWebcamTexture ? frontWebcamTexture : rearWebcamTexture;
				activeCam.Play();
				ChangeTextureSize();
			}
		}
	}

	public void Photo()
	{
		AudioManager.Instance.PlaySound(buttonChip, true);
		if (ObjMain != null)
		{
			// Hiding ObjMain here, before the end-of-frame capture, keeps the main UI out of the
			// photo; the feed is paused on the same frame.
			ObjMain.SetActive(false);
		}
		SaveImage();
		PauseCamera();
		if (PetTouchControl.instance.is_animation)
		{
			PetTouchControl.instance.PauseAnimation();
		}
	}

	private void WaitSaveImage()
	{
		// Reached from getTexture2d once the capture exists, to show the preview panel with the
		// new sprite.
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
		AudioManager.Instance.PlaySound(buttonChip, true);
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
			// Frees the capture. Unity's null check then treats these fields as null, so Share
			// does nothing until the next Photo.
			Destroy(photoTexture);
		}
		if (photoSprite != null)
		{
			Destroy(photoSprite);
		}
		PlayCamera();
		PetTouchControl.instance.PauseAnimation();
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
		AudioManager.Instance.PlaySound(buttonChip, true);
		if (photoTexture != null)
		{
			Debug.LogWarning("share screen shot ...");
			// One handler is added per share, and HandleOnShareIntentCallback removes it.
			AndroidSocialGate.OnShareIntentCallback += HandleOnShareIntentCallback;
			AndroidSocialGate.StartShareIntent("Share to Friends", "I found a AR Game,the link is https://play.google.com/store/apps/details?id=" + Application.identifier + " . Wish play with you.Come join me!", photoTexture, string.Empty);
		}
	}

	private void HandleOnShareIntentCallback(bool status, string package)
	{
		AndroidSocialGate.OnShareIntentCallback -= HandleOnShareIntentCallback;
		Debug.Log("[HandleOnShareIntentCallback] " + status + " " + package);
	}

	private void ChangeTextureSize()
	{
		if (activeCam == null)
		{
			return;
		}
		if (activeCam == frontWebcamTexture)
		{
			if (camera_texture != null)
			{
				// Front uses z scale -0.8 and rotation (0, 90, -90), while rear uses +0.8 and (0,
				// -90, 90). The flipped sign and opposite angles orient each camera's feed
				// differently on the mesh.
				camera_texture.transform.localScale = new Vector3(1f, 1f, -0.8f);
				camera_texture.transform.rotation = Quaternion.Euler(0f, 90f, -90f);
			}
		}
		else if (activeCam == rearWebcamTexture && camera_texture != null)
		{
			camera_texture.transform.localScale = new Vector3(1f, 1f, 0.8f);
			camera_texture.transform.rotation = Quaternion.Euler(0f, -90f, 90f);
		}
	}

	private void Update()
	{
		if (camera_texture != null && activeCam != null)
		{
			// Reassigned every frame so that a camera swap shows without other wiring.
			camera_texture.material.mainTexture = activeCam;
		}
	}

	public void SaveImage()
	{
		StartCoroutine(getTexture2d());
	}

	private IEnumerator getTexture2d()
	{
		// ReadPixels reads the frame buffer, which holds the finished frame only after rendering,
		// hence the wait.
		yield return new WaitForEndOfFrame();
		// Sized to the current screen with no mipmaps; a 1080x1920 screen gives a 1080x1920 RGB24
		// texture. The sprite's pivot (0, 0) is its bottom-left corner.
		photoTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		photoTexture.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0, false);
		photoTexture.Apply();
		photoSprite = Sprite.Create(photoTexture, new Rect(0f, 0f, Screen.width, Screen.height), new Vector2(0f, 0f));
		WaitSaveImage();
	}

	private void OnDestroy()
	{
		// Drops the gallery handler in case a save is still pending.
		if (Singleton<AndroidCamera>.Instance != null)
		{
			Singleton<AndroidCamera>.Instance.OnImageSaved -= OnImageSaved;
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

	public void Save()
	{
		AudioManager.Instance.PlaySound(buttonChip, true);
		SaveImageToGalalry(photoTexture);
	}

	public void SaveImageToGalalry(Texture2D image)
	{
		// Only Android is handled; on other platforms the call does nothing.
		switch (Application.platform)
		{
		case RuntimePlatform.Android:
			Singleton<AndroidCamera>.Instance.OnImageSaved += OnImageSaved;
			Singleton<AndroidCamera>.Instance.SaveImageToGallery(image, "Screenshot");
			break;
		}
	}

	private void OnImageSaved(GallerySaveResult result)
	{
		// Unsubscribes at once, so the handler runs once per save request.
		Singleton<AndroidCamera>.Instance.OnImageSaved -= OnImageSaved;
		if (result.IsSucceeded)
		{
			AN_PoupsProxy.showMessage("Saved", "Image saved to gallery \nPath: " + result.imagePath);
			SA_StatusBar.text = "Image saved to gallery";
		}
		else
		{
			AN_PoupsProxy.showMessage("Failed", " Please check the write external storage permissions ");
			SA_StatusBar.text = "Image save to gallery failed";
		}
	}

	public void SetPetAction(int _id)
	{
		AudioManager.Instance.PlaySound(buttonChip, true);
		// Clears every highlight, then enables only the chosen one; _id also becomes the
		// Animator's integer parameter Idle.
		for (int i = 0; i < selectObj.Length; i++)
		{
			selectObj[i].enabled = false;
		}
		selectObj[_id].enabled = true;
		playerAnim.SetInteger("Idle", _id);
	}

	public void BackArScene()
	{
		AudioManager.Instance.PlaySound(buttonChip, true);
		// Loads the scene by name, so HelloAR must be in the build's scene list.
		UnityEngine.SceneManagement.SceneManager.LoadScene("HelloAR");
	}
}
