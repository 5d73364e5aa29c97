/*
 * A horizontal slider whose value from 0 to 1 follows the mouse while it is pressed or dragged,
 * and moves an optional indicator across the box collider's width. DoEvent sets the dragging flag,
 * Update turns the mouse's world x into the value, and SetScrollValue maps a value back to a
 * position.
 */
using UnityEngine;

// component for a box Slider
[RequireComponent(typeof(BoxCollider))]
[ExecuteInEditMode]
public class MUISlider : MUIElement
{
	public GameObject Indicator;		// The slider marker
	public BoxCollider boxCollider;
	private MUICallback slidingCallback;
	public float sliderOffset;
	private bool dragging = false;

	public float width = 5.0f;
	public float height = 1.5f;
	/// <summary>
	/// Kept between 0 and 1 by SetScrollValue; starts in the middle.
	/// </summary>
	float scrollValue = 0.5f;	

	public override void Start()
	{
		base.Start();
		if(boxCollider == null)
		{
			boxCollider = (BoxCollider) GetComponent(typeof(BoxCollider));
			if(boxCollider == null)
			{
				gameObject.AddComponent(typeof(BoxCollider));
				boxCollider = (BoxCollider) GetComponent(typeof(BoxCollider));
			}
		}
		
		// Hidden because UpdateColliderSize sets its size from width and height.
		boxCollider.hideFlags = HideFlags.HideInInspector;
		UpdateColliderSize();
		// Marks the slider so MUISystem sends it both click and drag events.
		inputFlags = MUIInputFlags.Clickable | MUIInputFlags.Draggable;
		UpdateIndicatorPosition();
		
	}
	
	public override bool DoEvent(MUIEvent ev)
	{		
		switch(ev)
		{
		case MUIEvent.MouseDown:
			dragging = true;
			break;
		case MUIEvent.DragBegin:
			dragging = true;
			break;
		case MUIEvent.MouseUp:
			dragging = false;
			break;
		case MUIEvent.DragEnd:
			dragging = false;
			break;
		}
		// Always forwarded, so the base class still handles every event.
		return base.DoEvent(ev);
	}
	
	void Update()
	{
		if(dragging)
		{
			float min = collider.bounds.center.x - collider.bounds.extents.x;
			float max = collider.bounds.center.x + collider.bounds.extents.x;
			float y = collider.bounds.center.y + sliderOffset;
			
			if(Indicator != null)
			{
				// Narrows the range so the indicator's collider stays inside the slider. Example:
				// a track from -2.5 to 2.5 with indicator extents of 0.25 gives -2.25 to 2.25.
				min += Indicator.transform.position.x - Indicator.collider.bounds.center.x + Indicator.collider.bounds.extents.x;
				max += Indicator.transform.position.x - Indicator.collider.bounds.center.x - Indicator.collider.bounds.extents.x;
			}
			
			Vector3 mousePos = MUISystem.instance.camera.ScreenToWorldPoint(InputEx.mousePosition);
			float xPosition = Mathf.Clamp(mousePos.x, min, max);
			
			// Example: x 0 in the range -2.25 to 2.25 gives 0.5.
			scrollValue = (xPosition - min) / (max - min);
			
			if(Indicator != null)
			{
				Indicator.transform.position = new Vector3(xPosition, y, transform.position.z - 0.01f);
			}
			
			if(slidingCallback != null)
			{
				// Called on every frame of a drag, even if the value did not change.
				slidingCallback(this);
			}
			
		}
	}

	public void UpdateIndicatorPosition()
	{
		SetScrollValue(scrollValue);
	}

	public void SetScrollValue(float ratio)
	{
		scrollValue = Mathf.Clamp(ratio, 0f, 1f);
		
		if(Indicator != null)
		{
			float min = collider.bounds.center.x - collider.bounds.extents.x;
			float max = collider.bounds.center.x + collider.bounds.extents.x;
			
			// If the indicator's collider has zero width, the value is stored but the indicator is
			// not moved.
			if(Indicator.collider.bounds.extents.x != 0)
			{
				min += Indicator.transform.position.x - Indicator.collider.bounds.center.x + Indicator.collider.bounds.extents.x;
				max += Indicator.transform.position.x - Indicator.collider.bounds.center.x - Indicator.collider.bounds.extents.x;
				
				float y = collider.bounds.center.y + sliderOffset;
				
				// Example: a value of 0.25 in the range -2.25 to 2.25 gives -1.125.
				float xPosition = scrollValue * (max - min) + min;
				
				Indicator.transform.position = new Vector3(xPosition, y, transform.position.z - 0.01f);
			}
		}
	}
	
	public float GetScrollValue()
	{
		return scrollValue;
	}
	
	public void UpdateColliderSize()
	{
		if(boxCollider != null)
		{
			boxCollider.size = new Vector3(width, height, 0);
		}
	}

	public void SetSlidingCallback(MUICallback callback)
	{
		slidingCallback = callback;
	}
}
