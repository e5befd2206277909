/*
 * Rotating trap card. When clashed, it deals its value as weapon damage to the occupied neighbour
 * on each side that its direction flags mark as damaging. The four flags come from the model's
 * additional string. cardState, random on spawn and advanced on each turn after the first, rotates
 * the flags a quarter turn at a time while the card image turns to match. A clash signals
 * OnTrapClash, plus one OnEnemyTrapKill for each enemy hit down to zero HP or below, and waits
 * half a second if anything was hit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class firetrap : CardBehavior {

  /// <summary>
  /// Holds the current damaging sides, indexed top, right, bottom, left; they are rebuilt from the
  /// initial flags whenever cardState changes.
  /// </summary>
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
    // The additional string needs at least four comma-separated fields in top, right, bottom, left
    // order, and only an exact "1" arms a side, so "1,0,0,1" arms top and left.
    string damageString = cardController.model.additional;
    string[] splitDamage = damageString.Split(new[] { "," }, System.StringSplitOptions.None);
    initialDamageFromDirection[0] = splitDamage[0] == "1";
    initialDamageFromDirection[1] = splitDamage[1] == "1";
    initialDamageFromDirection[2] = splitDamage[2] == "1";
    initialDamageFromDirection[3] = splitDamage[3] == "1";
    UpdateDamageFromDirection();
  }

  /// <summary>
  /// Shifts each initial flag clockwise by cardState positions: with state 1 and initial flags
  /// 1,0,0,0, the top flag moves to the right side, giving 0,1,0,0.
  /// </summary>
  private void UpdateDamageFromDirection() {
    int offset = cardState;
    for (int i = 0; i < 4; i++) {
      damageFromDirection[(i + offset) % 4] = initialDamageFromDirection[i];
    }
  }

  public override void OnSpawn()
  {
    // Random.Range on ints excludes the upper bound, so the starting state is 0, 1, 2 or 3.
    cardState = Random.Range(0, 4);
    // Each state turns the image a further 90 degrees on negative z, so state 1 gives 270 and
    // state 0 gives 0; the viewer stores the same angle.
    cardController.viewer.spriteRotation = (cardState * -90 + 360) % 360;
    transform.Find("CardFrame/CardImage").eulerAngles = new Vector3(0, 0, (cardState * -90 + 360) % 360);
  }

  public override IEnumerator OnClash(CardController playerCard)
  {
    GameState gameStateObject = GameObject.Find( "GameState").GetComponent<GameState>();
    gameStateObject.SendSignal( "OnTrapClash");
    BattleField battleField = GameObject.Find("BattleField").GetComponent<BattleField>();
    Vector2 trapCoordinates = cardController.GetCoordinates();
    // Every damaged neighbour takes the trap's full value; the damage is not split among them.
    int trapDamage = cardController.GetValue();
    bool wait = false;
    CardController targetCard;
    if (damageFromDirection[(int)direction.right]) {
      // Right is x + 1 and left is x - 1, while top is y - 1 and bottom is y + 1.
      targetCard = battleField.GetCardByCoordinates(new Vector2(trapCoordinates.x + 1, trapCoordinates.y));
      if (targetCard != null) {
        wait = true;
        targetCard.WeaponDamage(trapDamage);
        cardController.viewer.SpawnVfx("MuzzleFlashFireballRed", 0, 90);
        // The trap-kill signal fires only for enemies brought to zero HP or below by this hit;
        // BattleField sends the kill signals when it replaces them.
        if ((targetCard.GetCardType() == "enemy") && (targetCard.GetHp() <= 0))
        {
          GameObject.Find( "GameState").GetComponent<GameState>().SendSignal( "OnEnemyTrapKill");
        }
      }
    }
    if (damageFromDirection[(int)direction.left]) {
      targetCard = battleField.GetCardByCoordinates(new Vector2(trapCoordinates.x - 1, trapCoordinates.y));
      if (targetCard != null) {
        wait = true;
        targetCard.WeaponDamage(trapDamage);
        cardController.viewer.SpawnVfx("MuzzleFlashFireballRed", 180, 90);
        if ((targetCard.GetCardType() == "enemy") && (targetCard.GetHp() <= 0))
        {
          GameObject.Find( "GameState").GetComponent<GameState>().SendSignal( "OnEnemyTrapKill");
        }
      }
    }
    if (damageFromDirection[(int)direction.top]) {
      targetCard = battleField.GetCardByCoordinates(new Vector2(trapCoordinates.x, trapCoordinates.y - 1));
      if (targetCard != null) {
        wait = true;
        targetCard.WeaponDamage(trapDamage);
        cardController.viewer.SpawnVfx("MuzzleFlashFireballRed", 270, 90);
        if ((targetCard.GetCardType() == "enemy") && (targetCard.GetHp() <= 0))
        {
          GameObject.Find( "GameState").GetComponent<GameState>().SendSignal( "OnEnemyTrapKill");
        }
      }
    }
    if (damageFromDirection[(int)direction.bottom]) {
      targetCard = battleField.GetCardByCoordinates(new Vector2(trapCoordinates.x, trapCoordinates.y + 1));
      if (targetCard != null) {
        wait = true;
        targetCard.WeaponDamage(trapDamage);
        cardController.viewer.SpawnVfx("MuzzleFlashFireballRed", 90, 90);
        if ((targetCard.GetCardType() == "enemy") && (targetCard.GetHp() <= 0))
        {
          GameObject.Find( "GameState").GetComponent<GameState>().SendSignal( "OnEnemyTrapKill");
        }
      }
    }
    // If something was hit, the card's clash sound plays and the coroutine waits 0.5 s; with no
    // occupied damaging neighbour, the trap-break sound plays instead.
    if (wait) {
      SoundManager.instance.PlaySingle(cardController.model.clashSound);
      yield return new WaitForSeconds(0.5f);
    }
    else {
      SoundManager.instance.PlaySingle("sfx/breaktrap");
    }
    yield return null;
  }

  public override void OnTurn()
  {
    // The first OnTurn call only clears firstTurn, so rotation begins on the second call.
    if (firstTurn)
    {
      firstTurn = false;
      return;
    }

    // Advances one quarter turn, wrapping from 3 back to 0, then animates the image to the new
    // angle and rebuilds the flags.
    cardState++;
    if (cardState == 4) {
      cardState = 0;
    }
    transform.Find("CardFrame/CardImage").GetComponent<RectTransformAnimator>().Rotate((cardState * -90 + 360) % 360);
    UpdateDamageFromDirection();
  }

}
