/*
 * At start, deactivates the object when the state flag for the current challenge tier is false.
 * The flags are read as index 0 for BRONZE, 1 for SILVER and 2 for GOLDEN. All three default to
 * true, so by default the object stays active for every tier.
 */
using UnityEngine;

public class ObjectEnabler : MonoBehaviour {

     public bool[] state = new bool[] {true, true, true};

    void Start () {
         switch (SingletonMonoBehaviour<GameController>.Instance.challenge) {
             case Challenge.BRONZE : 
                 if (!state[0])
                     gameObject.SetActiveRecursively(false);
                 break;
             case Challenge.SILVER : 
                 if (!state[1])
                     gameObject.SetActiveRecursively(false);
                 break;
             case Challenge.GOLDEN : 
                 if (!state[2])
                     gameObject.SetActiveRecursively(false);
                 break;
         }
    }
}
