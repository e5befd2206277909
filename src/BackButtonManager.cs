using UnityEngine;

public class BackButtonManager : MonoBehaviour {
    public GameObject[] listeners;

    void Update() {
        //if escape key has been pressed (equiv to android back button)
        if (Input.GetKeyUp(KeyCode.Escape)){
            // Sends to every active listener each time. Each listener must have an OnBackButton
            // method, or SendMessage logs an error.
            foreach (var listener in listeners)
            {
                if (listener.activeInHierarchy)
                    listener.SendMessage("OnBackButton");
            }
        }
    }
}
