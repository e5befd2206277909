/*
 * Rotating trap card that damages the clashing player only when the player stands on one of its
 * active damaging sides. The direction flags are read from the model's additional string and
 * rotated by cardState, which is random on spawn and advances on each turn after the first. A
 * clash that does no damage plays the trap-break sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class spiketrap : CardBehavior {

  public bool[] damageFromDirection = new bool[4];

  public bool[] initialDamageFromDirection = new bool[4]; //For rotation
  private enum direction { top, right, bottom, left }

  public override void Awake() {
    base.Awake();
  }

  void Start() {
    LoadDirections();
  }

  private void LoadDirections() {
    string damageString = cardController.model.additional;
    string[] splitDamage = damageString.Split(new[] { "," }, System.StringSplitOptions.None);
    initialDamageFromDirection[0] = splitDamage[0] == "1";
    initialDamageFromDirection[1] = splitDamage[1] == "1";
    initialDamageFromDirection[2] = splitDamage[2] == "1";
    initialDamageFromDirection[3] = splitDamage[3] == "1";
    UpdateDamageFromDirection();
  }

  /// <summary>
  /// Uses the same rotation as firetrap; state 2, for example, swaps top with bottom and right with
  /// left.
  /// </summary>
  private void UpdateDamageFromDirection() {
    int offset = cardState;
    for (int i = 0; i < 4; i++) {
      damageFromDirection[(i + offset) % 4] = initialDamageFromDirection[i];
    }
  }

  public override void OnSpawn()
  {
    cardState = Random.Range(0, 4);
    cardController.viewer.spriteRotation = (cardState * -90 + 360) % 360;
    transform.Find("CardFrame/CardImage").eulerAngles = new Vector3(0, 0, (cardState * -90 + 360) % 360);
  }

  public override IEnumerator OnClash(CardController playerCard)
  {
    GameState gameStateObject = GameObject.Find( "GameState").GetComponent<GameState>();
    gameStateObject.SendSignal( "OnTrapClash");

    // The side comes from the player's offset: x + 1 is right, x - 1 is left, y - 1 is top, and y
    // + 1 is bottom. x is tested first, and any other position leaves the clash harmless.
    bool damaging = false;
    Vector2 trapCoordinates = cardController.GetCoordinates();
    Vector2 playerCoordinates = playerCard.GetCoordinates();
    if (playerCoordinates.x == trapCoordinates.x + 1) {
      damaging = damageFromDirection[(int)direction.right];
    }
    else if (playerCoordinates.x == trapCoordinates.x - 1) {
      damaging = damageFromDirection[(int)direction.left];
    }
    else if (playerCoordinates.y == trapCoordinates.y - 1) {
      damaging = damageFromDirection[(int)direction.top];
    }
    else if (playerCoordinates.y == trapCoordinates.y + 1) {
      damaging = damageFromDirection[(int)direction.bottom];
    }
    if (damaging) {
      SoundManager.instance.PlaySingle("sfx/perforator");
      // The player loses HP equal to the trap's value.
      playerCard.LoseHp(cardController.GetValue());
    }
    else {
      SoundManager.instance.PlaySingle("sfx/breaktrap");
    }
    yield return null;
  }

  public override void OnTurn()
  {
    if (firstTurn)
    {
      firstTurn = false;
      return;
    }

    cardState++;
    if (cardState == 4) {
      cardState = 0;
    }
    transform.Find("CardFrame/CardImage").GetComponent<RectTransformAnimator>().Rotate((cardState * -90 + 360) % 360);
    UpdateDamageFromDirection();
  }

}
