/*
 * Holds the pet's current activity state and references to the player object and spawn effect,
 * exposed through a static Instance that Awake sets to this component.
 */
using UnityEngine;

public class PlayerManager : MonoBehaviour {

    public static PlayerManager Instance;
    public GameObject Player;
    public GameObject BornEffect;
    public Vector3 ShadowPos = Vector3.zero;
    public enum PetState
    {
        EnterGame,
        Idle,
        TrainFly,
        TrainLaser,
        Feed,
        Game,
        TrainJump,
    }

    public PetState PetCurrentState = PetState.Idle;

	void Awake ()
    {
        Instance = this;
    }

    #region Player
    public void SetPlayer(GameObject player)
    {
        Player = player;
    }
    #endregion
}
