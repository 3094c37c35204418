/*
 * Holds the pet and its state; each Awake overwrites the static Instance.
 */
using UnityEngine;

public class PlayerManager : MonoBehaviour {

    public enum PetState { Idle, TrainFly, TrainLaser, Feed, Game }

    public static PlayerManager Instance;
    public GameObject Player;
    public PetState PetCurrentState;

    void Awake()
    {
        Instance = this;
    }
}
