/*
 * Sets its Text once a second, starting at once, to the time-to-refresh string from the
 * EnergyModel on the "EnergySystem" object.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeToEnergy : MonoBehaviour {
  private Text text;
  private EnergyModel energyModel;

  void Start() {
    text = this.GetComponent<Text> ();
    energyModel = GameObject.Find ("EnergySystem").GetComponent<EnergyModel>();

    InvokeRepeating ("UpdateText", 0f, 1f);
  }

  void UpdateText()
  {
    text.text = energyModel.GetTimeToRefresh ();
  }
}
