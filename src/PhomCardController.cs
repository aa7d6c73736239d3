/*
 * Lets a hand card be dragged with the pointer and tween back to its stored hand position on
 * release, and toggles its blue, red and yellow border objects. Awake registers MoveCard as the
 * drag handler, and every drag step asks the parent hand controller to check for a swap.
 * PhomCardByValue and PhomCardByType turn _cardValue into sort keys, and cards flagged IsPhom
 * always take the lowered PhomCardByType result.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PhomCardController : CardController {

		[SerializeField] public GameObject BoderBlue;
		   
		[SerializeField] public GameObject BoderRed;
			 
		[SerializeField] public GameObject BoderYellow;
	
		/// <summary>
		/// Cached in Awake as this object's RectTransform, and used by MoveCard for coordinate
		/// conversion.
		/// </summary>
		private RectTransform drag;
		public bool IsPhom = false;

		public void reset() {
				
				BoderBlue.SetActive (false);
				BoderRed.SetActive (false);
				BoderYellow.SetActive (false);
		}

		void Awake () {
			
				AddListener (EventTriggerType.Drag, MoveCard);
				drag = transform as RectTransform;
		
		}

		/// <summary>
		/// Needs an EventTrigger on this object, and wraps the callback so it receives the event
		/// cast to PointerEventData.
		/// </summary>
		void AddListener (EventTriggerType type, UnityEngine.Events.UnityAction<PointerEventData> call) {
			
				EventTrigger trigger = GetComponent<EventTrigger> ();
				EventTrigger.Entry entry = new EventTrigger.Entry ();
				entry.eventID = type;
				entry.callback = new EventTrigger.TriggerEvent ();
				entry.callback.AddListener ((baseEventData) => call (baseEventData as PointerEventData));
				trigger.triggers.Add (entry);
		}
		public void ShowAnimationCanEat (bool show) {
				BoderBlue.SetActive (show);
		}
		public void MoveCard (PointerEventData eventData) {
			
				// No movement happens while OnhandCardController.IsChiaBai is set.
				if (OnhandCardController.IsChiaBai)
						return;

				Vector2 point;

				RectTransformUtility.ScreenPointToLocalPointInRectangle (drag, eventData.position, eventData.pressEventCamera, out point);
				Vector2 previousPoint;

				RectTransformUtility.ScreenPointToLocalPointInRectangle (drag, eventData.position - eventData.delta, eventData.pressEventCamera, out previousPoint); 

		
		
				// Offsets by the pointer's movement this frame in local space, so the grab point
				// stays under the pointer, and z is kept.
				Vector3 pos = new Vector3 (drag.localPosition.x + (point.x - previousPoint.x), drag.localPosition.y + (point.y - previousPoint.y), drag.localPosition.z);

				this.transform.localPosition = pos;
				Debug.Log ("move cards pos :" + this.gameObject.transform.position.ToString ());
				// The parent must carry an OnhandCardController.
				OnhandCardController onHandCtl = this.transform.parent.gameObject.GetComponent< OnhandCardController>();
				onHandCtl.CheckSwapCard (gameObject);
		}
		public void BeginDrag () {
				Debug.Log ("BeginDrag :");
				// The last sibling is drawn on top of the other cards.
				this.transform.SetAsLastSibling ();
	 
		}

		public void EndDrag () {
				Debug.Log ("EndDrag :");
				TweenPosition tweenPos = TweenPosition.Begin (this.gameObject, 0.1f, this.gameObject.GetComponent<CardController>()._onHandPos);
				// Clearing onFinished drops any callbacks still attached to the tween.
				tweenPos.onFinished.Clear ();
				this.IsSelect = false;
				Outline outline = this.gameObject.GetComponent<Outline> ();
				
				outline.enabled = false;
		}

		public Vector2 getLocalPointPosition (RectTransform rectTransform, PointerEventData eventData) {
				Vector2 point;

				RectTransformUtility.ScreenPointToLocalPointInRectangle (rectTransform, eventData.position, eventData.pressEventCamera, out point);
				return point;
		}

		public int PhomCardByValue () {
				Debug.Log ("PhomCardByValue");
		

				if (_cardValue <= 0) {
						return 0;
				}
				int value = 0;
				// For example, 5 gives 18, 20 gives 7, and 30 stays 30.
				if (_cardValue >= 1 && _cardValue <= 13)
						value = _cardValue + 13;
				else if (_cardValue >= 14 && _cardValue <= 26) {
						value = _cardValue - 13;
				} else
						value = _cardValue;

				//decrese 20 if its in list have phom
				if (IsPhom)
						return PhomCardByType ();
				return value;

		}

		public int PhomCardByType () {
				Debug.Log ("PhomCardByType");
		
				// For example, 26 gives 0, which becomes 13, and with IsPhom set it becomes -7.
				int rank = _cardValue % 13;
				if (rank == 0) {
						rank += 13;
				}
				//decrese 20 if its in list have phom
				if (IsPhom)
						rank -= 20;
				return rank;
		}
}
