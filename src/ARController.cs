using UnityEngine;
using GoogleARCore;

/// <summary>
/// Searches for a floor plane and places the pet where the player taps it.
/// </summary>
public class ARController : MonoBehaviour {

    bool IsSearching;

    void Start()
    {
        Reset();
    }

    public void Reset()
    {
        PlayerManager.Instance.Player.SetActive(false);
        IsSearching = true;
        ARSceneUI.main.StartSearchPlane();
    }

    void Update()
    {
        if (!IsSearching || Input.touchCount < 1 || Input.GetTouch(0).phase != TouchPhase.Began)
        {
            return;
        }
        Touch touch = Input.GetTouch(0);
        TrackableHit hit;
        // A touch that hits no plane changes nothing.
        if (Frame.Raycast(touch.position.x, touch.position.y, TrackableHitFlags.PlaneWithinPolygon, out hit))
        {
            GameObject pet = PlayerManager.Instance.Player;
            pet.transform.position = hit.Pose.position;
            pet.SetActive(true);
            IsSearching = false;
            ARSceneUI.main.EndSearchPlane();
        }
    }
}
