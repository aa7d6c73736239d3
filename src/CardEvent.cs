/*
 * Handles pointer input for one card in a hand laid out by CardLayout in rows, and lets the card
 * be selected, dragged and swapped into other slots. Awake registers the down, drag, up and click
 * callbacks on the card's EventTrigger. Start caches the card's rect size. Each card keeps a home
 * slot (default_pos) and a Row, and swapping two cards exchanges both. Selection is shared through
 * the layout, either as the cardsSelected list or, in one-card mode, as the single cardSelected. A
 * drag that swaps keeps its swap when released, and the card then tweens back to its home slot.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.EventSystems;

public class CardEvent : MonoBehaviour {
	[HideInInspector]
	public RectTransform rectTransform;

	public GameObject MyCards;
	/// <summary>
	/// Taken from MyCards in Awake, so MyCards must carry a CardLayout before any pointer event
	/// fires.
	/// </summary>
	CardLayout cardLayout;
	[HideInInspector]
	public Row myRow;

	/// <summary>
	/// Home slot in the layout's local space, used as the slot's top-left corner: the hit tests
	/// reach width to the right and height downward from it. ChangeCard rewrites it.
	/// </summary>
	[HideInInspector]
	public Vector2 default_pos;
	[HideInInspector]
	public Vector3 delta_pivot;
	[HideInInspector]
	public float width;
	[HideInInspector]
	public float height;
	[HideInInspector]
	public float left;
	[HideInInspector]
	public float right;
	public GameObject Panel;
	public GameObject HighlightCardPressed;
	public GameObject HighlightCardChange;
	public GameObject HighlightCardSelected;
	public bool Enable;
	public bool UpWhenDown;
	public bool Drag;
	public bool DragAndChange;
	public bool Select;
	public bool OneCardSelect;

	Vector2 delta_pos;
	/// <summary>
	/// Card provisionally swapped with this one during the current drag; null when no swap is
	/// pending.
	/// </summary>
	GameObject cardChange;
	[HideInInspector]
	public bool isSelected;
	/// <summary>
	/// Set by any drag event and cleared on pointer down, so OnPointerUp can tell a tap from a
	/// drag.
	/// </summary>
	bool isDrag;

	[HideInInspector]
	public string sprite_id = "-1995";

	void Awake()
	{
		rectTransform = transform as RectTransform;
		cardLayout = MyCards.GetComponent<CardLayout>();
		AddListener (EventTriggerType.PointerDown, this.OnPointerDown);
		AddListener (EventTriggerType.Drag, this.OnDrag);
		AddListener (EventTriggerType.PointerClick, this.OnPointerClick);
		AddListener (EventTriggerType.PointerUp, this.OnPointerUp);
	}

	void Start()
	{
		width = rectTransform.rect.width;
		height = rectTransform.rect.height;
		left = rectTransform.rect.x;
		right = left + width;
	}
	
	void Update()
	{
	}

	/// <summary>
	/// Needs an EventTrigger on the same object. The wrapper casts each BaseEventData to
	/// PointerEventData before calling the handler.
	/// </summary>
	void AddListener(EventTriggerType type,UnityEngine.Events.UnityAction<PointerEventData> call)
	{
		EventTrigger trigger = GetComponent<EventTrigger>();
		EventTrigger.Entry entry = new EventTrigger.Entry();
		entry.eventID = type;
		entry.callback = new EventTrigger.TriggerEvent();
		entry.callback.AddListener((baseEventData) => call(baseEventData as PointerEventData));
		trigger.triggers.Add(entry);
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (! Enable)
			return;
		isDrag = false;
		if(HighlightCardPressed != null)
		{
			HighlightCardPressed.SetActive (true);
		}

		// Shifts the card from its home y by two thirds of delta_pivot.y. With delta_pivot.y = 30
		// the card sits at default_pos.y - 20. OnPointerUp uses the same threshold to decide
		// selection after a drag.
		if(UpWhenDown)
		{
			transform.localPosition = new Vector3(default_pos.x, default_pos.y - delta_pivot.y*2/3);
		}


		// Stores the offset from the pointer to the card so that dragging keeps the grab point
		// instead of snapping the card onto the pointer.
		if(Drag || DragAndChange)
		{
			Vector3 point = getLocalPointPosition (cardLayout.rectTransform, eventData);
			delta_pos = transform.localPosition - point;
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (! Enable)
			return;
		if (!isDrag)
			isDrag = true;

		if(Drag || DragAndChange)
		{
			Vector2 point = getLocalPointPosition (cardLayout.rectTransform, eventData);
			transform.localPosition = point + delta_pos;
		}

		// While the card still overlaps its own home slot, no swap is tried. That same check also
		// means getCardBelow can never return this card.
		if(DragAndChange)
		{
			if(isInside(this.gameObject))
				return;
			GameObject card = getCardBelow(this.gameObject);
			if(card != null)
			{
				// Any earlier swap is undone first: calling ChangeCard again on the same pair
				// restores both slots. If the card now under the pointer is that same card, the
				// drag has come back to the original slot, so the swap stays undone and nothing is
				// pending.
				if( cardChange != null)
				{
					ChangeCard(this.gameObject, cardChange);
					cardChange.GetComponent<CardEvent>().moveToDefault();
					cardChange.GetComponent<CardEvent>().setHighlightCardChange(false);
					if(cardChange.Equals(card))
					{
						cardChange = null;
						return;
					}
				}
				
				cardChange = card;
				ChangeCard(this.gameObject, cardChange);
				
				cardChange.GetComponent<CardEvent>().moveToDefault();
				cardChange.GetComponent<CardEvent>().setHighlightCardChange(true);
			}
			else
			{
				// The card has left every slot, so any pending swap is reverted.
				if(cardChange != null)
				{
					ChangeCard(this.gameObject, cardChange);
					cardChange.GetComponent<CardEvent>().moveToDefault();
					cardChange.GetComponent<CardEvent>().setHighlightCardChange(false);
					cardChange = null;
				}
			}
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (! Enable)
			return;
		if(HighlightCardPressed != null)
		{
			HighlightCardPressed.SetActive (false);
		}
	
		if(Select || OneCardSelect)
		{
			// A tap toggles selection. A drag only selects if the card was released above the
			// pressed-down height, and only when no swap is pending.
			if(!isDrag)
			{
				if(isSelected)
				{
					isSelected = false;
					if(HighlightCardSelected != null)
					{
						HighlightCardSelected.SetActive (false);
					}
					// In one-card mode the shared list is left alone, and the block further down
					// tracks the selection instead.
					if(! OneCardSelect)
						cardLayout.cardsSelected.Remove(this.gameObject);
				}
				else
				{
					isSelected = true;
					if(HighlightCardSelected != null)
					{
						HighlightCardSelected.SetActive (true);
					}
					if(! OneCardSelect)
						cardLayout.cardsSelected.Add(this.gameObject);
				}
			}
			else if(cardChange == null)
			{
				if(transform.localPosition.y > default_pos.y - delta_pivot.y*2/3)
				{
					if(! isSelected)
					{
						isSelected = true;
						if(HighlightCardSelected != null)
						{
							HighlightCardSelected.SetActive (true);
						}
						if(! OneCardSelect)
							cardLayout.cardsSelected.Add(this.gameObject);
					}
				}
				else if(isSelected)
				{
					isSelected = false;
					if(HighlightCardSelected != null)
					{
						HighlightCardSelected.SetActive (false);
					}
					if(! OneCardSelect)
						cardLayout.cardsSelected.Remove(this.gameObject);
				}
			}
		}
		// Keeps one selected card per layout. Selecting this card deselects the previous one and
		// sends it home. Deselecting this card clears the layout's pointer to it.
		if(OneCardSelect)
		{
			if(isSelected)
			{
				if(cardLayout.cardSelected != null && ! cardLayout.cardSelected.Equals(this.gameObject))
				{
					cardLayout.cardSelected.GetComponent<CardEvent>().setHighlightCardSelected(false);
				}
				cardLayout.cardSelected = this.gameObject;
			}
			else
			{
				if(cardLayout.cardSelected != null && cardLayout.cardSelected.Equals(this.gameObject))
				{
					cardLayout.cardSelected = null;
				}
			}
		}
		// Releasing makes a pending swap final, because cardChange is cleared without calling
		// ChangeCard again. The card then tweens to its home slot, which may now be the swapped
		// one.
		if(DragAndChange || Select)
		{
			if(cardChange != null)
			{
				cardChange.GetComponent<CardEvent>().setHighlightCardChange(false);
				cardChange = null;
			}
			moveToDefault ();
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
	}

	/// <summary>
	/// Tests against this card's home rectangle: x from default_pos.x to default_pos.x + width, and
	/// y from default_pos.y down to default_pos.y - height.
	/// </summary>
	public bool isInside(Vector2 point)
	{
		return point.x >= default_pos.x 
			&& point.x <= default_pos.x + width 
			&& point.y <= default_pos.y
				&& point.y >= default_pos.y - height;
	}

	/// <summary>
	/// Level 1 tests only the other card's position shifted by this card's delta_pivot. Any other
	/// level counts a hit if any of the four corners of the other card falls in this slot.
	/// </summary>
	public bool isInside(GameObject card, int level)
	{
		if(level == 1)
		{
			return isInside((Vector2)(card.transform.localPosition + this.delta_pivot));
		}
		else
		{
			return isInside((Vector2)card.transform.localPosition)
				|| isInside((Vector2)(card.transform.localPosition + new Vector3(width, 0)))
					|| isInside((Vector2)(card.transform.localPosition + new Vector3(0, -height)))
					|| isInside((Vector2)(card.transform.localPosition + new Vector3(width, -height)));
		}
	}

	public bool isInside(GameObject card)
	{
		return inX(card) && inY(card);
	}

	/// <summary>
	/// Scans rows from last to first and each row from back to front, then returns the first card
	/// whose slot the given card overlaps according to inX and inY.
	/// </summary>
	public GameObject getCardBelow(GameObject card)
	{
		for(int i = cardLayout.rows.Count - 1; i >= 0; i --)
		{
			Row row = cardLayout.rows[i];
			for(int j = row.Count - 1; j >= 0; j --)
			{
				GameObject otherCard = row[j];
				if(otherCard.GetComponent<CardEvent>().isInside(card))
				{
					return otherCard;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Level 1 scans from back to front as the single-argument version does. Other levels scan rows
	/// and cards from front to back, so overlapping slots resolve to the earliest card.
	/// </summary>
	public GameObject getCardBelow(GameObject card, int level)
	{
		if(level == 1)
		{
			for(int i = cardLayout.rows.Count - 1; i >= 0; i --)
			{
				Row row = cardLayout.rows[i];
				for(int j = row.Count - 1; j >= 0; j --)
				{
					GameObject otherCard = row[j];
					if(otherCard.GetComponent<CardEvent>().isInside(card, level))
					{
						return otherCard;
					}
				}
			}
		}
		else
		{
			for(int i = 0; i < cardLayout.rows.Count; i ++)
			{
				Row row = cardLayout.rows[i];
				for(int j = 0; j < row.Count; j ++)
				{
					GameObject otherCard = row[j];
					if(otherCard.GetComponent<CardEvent>().isInside(card, level))
					{
						return otherCard;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Each slot's horizontal catch area depends on where the card sits in its row. A single card
	/// needs plain width overlap. Inner cards catch the reference point (x + delta_pivot.x) across
	/// width plus row spacing: with width 100 and spacingX 10, a slot at x = 200 accepts reference
	/// x in (200, 310). The first card extends right in the same way, and the last card catches up
	/// to its own width.
	/// </summary>
	public bool inX(GameObject card)
	{
		Vector2 point = (Vector2)card.transform.localPosition;
		int length = myRow.Count;
		int index = myRow.IndexOf(this.gameObject);
		float spacingX = width + myRow.spacingX;
		if(length == 1)
		{
			return point.x < default_pos.x + width && point.x + width > default_pos.x;
		}
		else if(index == 0)
		{
			return point.x + delta_pivot.x < default_pos.x + spacingX
				&& point.x + width > default_pos.x;
		}
		else if(index == length - 1)
		{
			return point.x < default_pos.x + this.width
				&& point.x + delta_pivot.x > default_pos.x;
		}
		else
		{
			return point.x + delta_pivot.x > default_pos.x
				&& point.x + delta_pivot.x < default_pos.x + spacingX;
		}
	}

	/// <summary>
	/// With one row this is a plain height overlap. Otherwise the band height is the gap between
	/// the tops of the first two rows. A card that lies horizontally outside the next or previous
	/// row's span can also count with a plain height overlap on that side. When there is no
	/// neighbour row, the row's own left and right edges are used in swapped order.
	/// </summary>
	bool inY(GameObject card)
	{
		Vector2 point = (Vector2)card.transform.localPosition;
		int length = cardLayout.rows.Count;
		if(length == 1)
		{
			return point.y > default_pos.y - height && point.y - height < default_pos.y;
		}

		int index = cardLayout.rows.IndexOf(myRow);
		float topPrevRight = index > 0 ? cardLayout.rows[index-1].right:myRow.left;
		float topPrevLeft = index > 0 ? cardLayout.rows[index-1].left:myRow.right;
		float botNextRight = index < length-1 ? cardLayout.rows[index+1].right:myRow.left;
		float botNextLeft = index < length-1 ? cardLayout.rows[index+1].left:myRow.right;

		float spacingY = cardLayout.rows[0].top - cardLayout.rows[1].top;

		return (
			(point.y + delta_pivot.y > default_pos.y - spacingY 
				|| ((point.x + left > botNextRight || point.x + right < botNextLeft)
					&& point.y > default_pos.y - height
					))
			&& 
			(point.y + delta_pivot.y < default_pos.y
				|| ((point.x + left > topPrevRight || point.x + right < topPrevLeft)
					&& point.y - height < default_pos.y
					)));
	}

	/// <summary>
	/// Exchanges the two cards' home slots, their entries in their rows and their Row references,
	/// then has the layout renumber. Calling it twice with the same pair restores the original
	/// state, which OnDrag relies on to revert swaps. The two cards may share a row.
	/// </summary>
	public void ChangeCard(GameObject card_1, GameObject card_2)
	{
		CardEvent cardEvent_1 = card_1.GetComponent<CardEvent>();
		CardEvent cardEvent_2 = card_2.GetComponent<CardEvent>();
		
		Vector2 temp_pos = cardEvent_1.default_pos;
		cardEvent_1.default_pos = cardEvent_2.default_pos;
		cardEvent_2.default_pos = temp_pos;

		int card_1_id = cardEvent_1.myRow.IndexOf(card_1);
		int card_2_id = cardEvent_2.myRow.IndexOf(card_2);

		cardEvent_1.myRow[card_1_id] = card_2;
		cardEvent_2.myRow[card_2_id] = card_1;

		Row tempRow = cardEvent_1.myRow;
		cardEvent_1.myRow = cardEvent_2.myRow;
		cardEvent_2.myRow = tempRow;

		cardLayout.resetCardIndex();
	}

	public void setHighlightCardChange(bool isHighlight)
	{
		if(HighlightCardChange != null)
		{
			HighlightCardChange.SetActive(isHighlight);
		}
	}

	/// <summary>
	/// Sets isSelected before moving, so the tween target is lifted or lowered to match.
	/// </summary>
	public void setHighlightCardSelected(bool isHighlight)
	{
		isSelected = isHighlight;
		if(HighlightCardSelected != null)
		{
			HighlightCardSelected.SetActive(isHighlight);
		}
		moveToDefault();
	}

	public void SetActivePanel(bool isActive)
	{
		if(Panel != null)
			Panel.SetActive (isActive);
	}

	/// <summary>
	/// Tweens over 0.3 seconds to the home slot, and a selected card is offset by -delta_pivot.y.
	/// </summary>
	public void moveToDefault()
	{
		if(! isSelected)
			TweenPosition.Begin(this.gameObject, 0.3f, default_pos, false);
		else
			TweenPosition.Begin(this.gameObject, 0.3f, default_pos + new Vector2(0, -this.delta_pivot.y), false);
	}

	public void moveByLocal(float x, float y)
	{
		Vector3 pos = transform.localPosition;
		pos.x += x;
		pos.y += y;
		transform.localPosition = pos;
	}

	/// <summary>
	/// Converts the pointer's screen position into rectTransform's local space using the press
	/// camera, the same space the card positions use.
	/// </summary>
	public Vector2 getLocalPointPosition(RectTransform rectTransform, PointerEventData eventData)
	{
		Vector2 localPoint;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, eventData.position, eventData.pressEventCamera, out localPoint);
		return localPoint;
	}
}
