/*
 * Turns board indices into world positions and runs the move and scale animations for one card.
 * Indices map to layout coordinates, then to positions centred on the middle cell, using the
 * sprite size measured in Awake plus the buffers. Each animation coroutine calls StartAnimation on
 * GameState before it begins and StopAnimation when it ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardMover : MonoBehaviour
{
	public float gridSize = 1.25f;
	public int cardLayoutWidth = 3;
	public int cardLayoutHeight = 3;
	public float movementTime = 1f;
	public float scalingTime = 1f;
	private float movementSpeed = 2f;
	private float scalingSpeed = 5f;
	public Vector3 cardScale = new Vector3(1f, 1f, 1f);
	public float cardHeight;
	public float cardWidth;
	public float xBuffer;
	public float yBuffer;
	public float yOffset;
	private GameState gameState;
	public int x;
	public int y;

	void Awake()
	{
		// Speeds are in units per second. A movementTime of 1 means one world unit of travel takes
		// one second.
		movementSpeed = 1 / movementTime;
		scalingSpeed = 1 / scalingTime;
		gameState = GameObject.Find ("GameState").GetComponent<GameState> ();
		cardWidth = transform.Find ("CardFrameBackground").GetComponent<SpriteRenderer> ().bounds.size.x;
		cardHeight = transform.Find ("CardFrameBackground").GetComponent<SpriteRenderer> ().bounds.size.y;
	}

	public void SetPosition(int positionIndex)
	{
		transform.position = GetUnityPosition (GetCardLayoutCoordinates (positionIndex));
	}

	/// <summary>
	/// Also stores the result in the public x and y fields. Index 5 gives (2, 1) on a 3-wide
	/// layout.
	/// </summary>
	public Vector2 GetCardLayoutCoordinates(int index)
	{
		x = index % cardLayoutWidth;
		y = index / cardLayoutHeight;
		return new Vector2 (x, y);
	}

	private Vector3 GetUnityPosition(Vector2 cardLayoutCoordinates)
	{
		float x = cardLayoutCoordinates.x;
		float y = cardLayoutCoordinates.y;
		// Column and row 1 sit at the origin, and rows count downward. Row 0 is placed one card
		// height plus yBuffer above the middle row, shifted by yOffset.
		float xCoordinate = (x - 1) * (cardWidth + xBuffer);
		float yCoordinate = -1 * (y - 1) * (cardHeight + yBuffer) + yOffset;
		return new Vector3 (xCoordinate, yCoordinate);
	}

	public IEnumerator MoveCard(int destinationIndex)
	{
		gameState.StartAnimation ();
		Vector3 moveDestination = GetUnityPosition (GetCardLayoutCoordinates (destinationIndex));
		// The loop runs until within 0.1 units, since a squared distance of 0.01 equals 0.1. The
		// exact snap after the loop then removes the remainder.
		while ((this.transform.localPosition - moveDestination).sqrMagnitude > 0.01) {
			Vector3 newPosition = Vector3.MoveTowards (this.transform.position, moveDestination, movementSpeed * Time.deltaTime);
			this.transform.position = newPosition;
			yield return null;
		}
		this.transform.position = moveDestination;
		gameState.StopAnimation ();
	}

	public IEnumerator SpawnCard()
	{
		// Cards start at 0.1 scale rather than zero, then grow to cardScale.
		this.transform.localScale = new Vector3(0.1f, 0.1f, 1);
		yield return StartCoroutine (ScaleCard(cardScale));
	}

	public IEnumerator DespawnCard()
	{
		yield return StartCoroutine (ScaleCard(new Vector3(0, 0, 0)));
	}

	public IEnumerator ScaleCard(Vector3 scalingTarget) {
		gameState.StartAnimation ();
		while ((scalingTarget - this.transform.localScale).sqrMagnitude > 0.01) {
			Vector3 newScale = Vector3.MoveTowards (this.transform.localScale, scalingTarget, scalingSpeed * Time.deltaTime);
			this.transform.localScale = newScale;
			yield return null;
		}
		this.transform.localScale = scalingTarget;
		gameState.StopAnimation ();
	}
}
