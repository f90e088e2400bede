using UnityEngine;

/// <summary>
/// Optional marker on the pet model; PlayerController sets the state when the pet acts.
/// </summary>
public class RepeatStateMachine : MonoBehaviour
{
    public enum AnimalsStates
    {
        PlayAction
    }

    public AnimalsStates currentState;
}
