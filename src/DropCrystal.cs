using UnityEngine;
using UnityEngine.UI;

public class DropCrystal : MonoBehaviour {

    public static DropCrystal main;
    public Text RewardText;
    public GameObject CrystalPrefab;
    public Transform DropPoint;

    void Awake()
    {
        main = this;
    }

    // Shows the reward and drops count crystals; the coins were already added by the caller.
    public void RewardDropCrystal(int reward, int count)
    {
        RewardText.text = "+" + reward;
        for (int i = 0; i < count; i++)
        {
            GameObject crystal = Instantiate(CrystalPrefab);
            crystal.transform.SetParent(DropPoint);
        }
    }
}
