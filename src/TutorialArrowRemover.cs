/*
 * Is added to a highlighted object and registers a pointer-down handler on that object's existing
 * EventTrigger. The first press destroys the tutorial arrow, moves the tutorial on, then removes
 * the handler and this component.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TutorialArrowRemover : MonoBehaviour
{
  EventTrigger.Entry entry;

  void Start()
  {
    // Expects an EventTrigger already on the object.
    EventTrigger trigger = GetComponent<EventTrigger>();
    entry = new EventTrigger.Entry();
    entry.eventID = EventTriggerType.PointerDown;
    entry.callback.AddListener((data) => { OnPointerDownDelegate((PointerEventData)data); });
    trigger.triggers.Add(entry);
  }

  public void OnPointerDownDelegate(PointerEventData data){
    Destroy(GameObject.Find("TutorialArrow(Clone)"));
    GameObject.Find("Tutorial").GetComponent<Tutorial>().TapToContinue();
    GetComponent<EventTrigger>().triggers.Remove(entry);
    Destroy(this);
  }
}
