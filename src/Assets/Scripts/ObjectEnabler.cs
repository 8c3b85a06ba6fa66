using UnityEngine;

public class ObjectEnabler : MonoBehaviour {

     public bool[] state = new bool[] {true, true, true};

    void Start () {
         switch (SingletonMonoBehaviour<GameController>.Instance.challenge) {
             case 0 : 
                 if (!state[0])
                     gameObject.SetActiveRecursively(false);
                 break;
             case 1 : 
                 if (!state[1])
                     gameObject.SetActiveRecursively(false);
                 break;
             case 2 : 
                 if (!state[2])
                     gameObject.SetActiveRecursively(false);
                 break;
         }
    }
}
