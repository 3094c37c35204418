using UnityEngine;

/// <summary>
/// The AR part of the HelloAR scene (the pet and the AR controller), kept across scenes. When
/// HelloAR is entered again, the copy that the scene brings removes itself before it wakes.
/// </summary>
public class DontDestroyAR : MonoBehaviour {

    public static DontDestroyAR Instance;
    public GameObject ArItem;
    public ARController ARController;

    void Awake()
    {
        if (Instance)
        {
            gameObject.SetActive(false);
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void HideArItem()
    {
        ArItem.SetActive(false);
    }

    public void ShowArItem()
    {
        ArItem.SetActive(true);
    }

    public void ShowARController()
    {
        ARController.enabled = true;
    }
}
