using UnityEngine;

// Only the type of PlayerController1's unused ScoreScript field.
public class ScoreEffect : MonoBehaviour {
}
