/*
 * Turns mouse input on a card into tap, long-press and right-click calls on the scene's
 * InputHandler. OnMouseDown1 starts timing. Update fires the long press once the button has been
 * held for holdThreshold seconds, and OnMouseUp1 sends a tap only if no long press fired.
 */
using UnityEngine;

public class TapManager : MonoBehaviour {

	bool rightMouseButton = false;
	bool mouseDown = false;
	/// <summary>
	/// Set when a long press fires, so the release that follows is not also reported as a tap.
	/// </summary>
	bool tapAndHold = false;
	InputHandler inputHandler;
	public bool tapAndHoldEnabled = true;
	public float holdThreshold = 0.2f;
	float tapStart;

	void Awake()
	{
		inputHandler = GameObject.Find ("InputHandler").GetComponent<InputHandler> ();
	}

	void Tap()
	{
		inputHandler.TapCard (gameObject.GetComponent<CardController> ());
	}

	void RightClick()
	{
		inputHandler.RightClick (gameObject.GetComponent<CardController>());
	}

	void TapAndHold()
	{
		inputHandler.LongPressCard (gameObject.GetComponent<CardController>());
	}

	public void OnMouseDown1()
	{
		mouseDown = true;
		tapStart = Time.time;
	}

	void Update()
	{
		if (mouseDown) {
			// Releasing before the threshold just stops timing. OnMouseUp1 then reports the tap.
			if (!Input.GetMouseButton (0)) {
				mouseDown = false;
			} else {
				float currentTime = Time.time;
				float duration = currentTime - tapStart;
				if (tapAndHoldEnabled && duration >= holdThreshold) {
					tapAndHold = true;
					// Clearing mouseDown makes the long press fire only once per hold.
					mouseDown = false;
					TapAndHold ();
				}
			}

		}
	}

	public void OnMouseOver()
	{
		// Right-clicks are handled here only at the moment the button is pressed while the pointer
		// is over the card.
		if (Input.GetMouseButtonDown (1)) {
			RightClick ();
		}
	}

	public void OnMouseUp1 () {
		if (tapAndHold) {
			tapAndHold = false;
		} else if (rightMouseButton) {
			rightMouseButton = false;
			RightClick ();
		} else {
			Tap ();
		}
	}
}
