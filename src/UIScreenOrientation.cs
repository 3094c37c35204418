/*
 * Switches the UI between portrait and landscape layouts using gravity from the gyroscope rather
 * than Screen.orientation. Each frame, Update asks CheckOrientation for the current answer. Only
 * when that answer differs from IsLandscape does it swap the canvas reference resolution, the
 * board scale and the background sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScreenOrientation : MonoBehaviour {
	public CanvasScaler UICanvas;
	public Transform PhotoBoard;
	public Vector3 BoardScale;
	public Image ImageBG;
    public Sprite SpriteLandscape;
    public Sprite SpritePortrait;
    Vector2 ResolutionLandscape = new Vector2(800.0f, 480.0f);
	Vector2 ResolutionPortrait = new Vector2(480.0f, 800.0f);
	/// <summary>
	/// Starts false, so nothing is swapped until the device is first seen sideways; until then the
	/// portrait layout is whatever the scene holds.
	/// </summary>
	bool IsLandscape;

	void Start () {
		// Enabled so that Input.gyro.gravity, read every frame by CheckOrientation, carries sensor
		// readings.
		Input.gyro.enabled = true;
        Debug.Log("Start Screen.orientation == " + Screen.orientation);
    }

    void Update () {
		// Acting only on a change keeps the canvas, scale and sprite from being reassigned every
		// frame.
		if (IsLandscape && !CheckOrientation()) {
			IsLandscape = false;
			UICanvas.referenceResolution = ResolutionPortrait;
			if (PhotoBoard != null) {
				PhotoBoard.localScale = Vector3.one;
			}
			if (ImageBG) {
                ImageBG.sprite = SpritePortrait;
            }
            Debug.Log("Screen.orientation == ResolutionPortrait");
        } else if (!IsLandscape && CheckOrientation()) {
			IsLandscape = true;
			UICanvas.referenceResolution = ResolutionLandscape;
			if (PhotoBoard != null) {
				PhotoBoard.localScale = BoardScale;
			}
			if(ImageBG) {
				ImageBG.sprite = SpriteLandscape;
            }
            Debug.Log("Screen.orientation == ResolutionLandscape");
        }
	}
	/// <summary>
	/// True when gravity lies more along x than y, for example (0.95, 0.1, 0.2); false for (0.1,
	/// -0.95, 0.2).
	/// </summary>
	bool CheckOrientation() {
		// A device lying flat, such as (0.1, 0.1, -0.98), counts as not landscape.
		if (Mathf.Abs(Input.gyro.gravity.z) > 0.9f) {
			return false;
		} else if (Mathf.Abs(Input.gyro.gravity.x) > Mathf.Abs(Input.gyro.gravity.y)) {
            if (Input.gyro.gravity.x > 0) {
                return true;
            } else {
                return true;
            }
        } else if (Input.gyro.gravity.y > 0) {
            return false;
        } else {
            return false;
        }
    }
}
