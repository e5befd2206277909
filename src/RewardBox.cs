/*
 * Holds only empty Start and RevealCard methods, so it adds no behaviour.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RewardBox : MonoBehaviour {

  void Start () {

  }

  private void RevealCard() {

  }
}
