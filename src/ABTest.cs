using UnityEngine;

/// <summary>
/// The player's A/B group, drawn once and kept in PlayerPrefs.
/// </summary>
public class ABTest {
  public static readonly ABTest Instance = new ABTest();

  public bool shortTutorial {
    get {
      if (!PlayerPrefs.HasKey("ab_shortTutorial")) {
        PlayerPrefs.SetInt("ab_shortTutorial", Random.Range(0, 2));
      }
      return PlayerPrefs.GetInt("ab_shortTutorial") == 1;
    }
  }
}
