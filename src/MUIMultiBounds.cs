/*
 * Lays out objects that carry colliders one after another under this object and keeps one
 * world-space Bounds around all of them. AddBoundsObject reparents each new object, measures its
 * colliders and moves it so its top touches the bottom of the bounds gathered so far (vertical) or
 * its left edge touches their right edge (horizontal). It then grows the bounds to include the
 * object. Update follows later moves and scaling of this transform by adjusting the stored bounds,
 * without measuring the colliders again.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class MUIMultiBounds : MonoBehaviour
{
	public List<GameObject> boundsObjects = new List<GameObject>();
	/// <summary>
	/// Kept in step with boundsObjects by index; an object without colliders still gets a
	/// Vector3.zero entry.
	/// </summary>
	public List<Vector3> boundsObjectExtents = new List<Vector3>();
	Vector3 lastPosition;
	/// <summary>
	/// UpdateScaledBounds divides by this scale, so a lossyScale other than one counts as a change
	/// on the first Update.
	/// </summary>
	Vector3 lastScale = Vector3.one;
	public Bounds bounds;
	/// <summary>
	/// Lets Init run only once, so AddBoundsObject can call it before Start without wiping bounds
	/// that have already grown.
	/// </summary>
	bool init;
	
	void Init()
	{
		if (!init)
		{
			init = true;
			bounds = new Bounds(transform.position, Vector3.zero);
			lastPosition = transform.position;
		}
	}
	
	public void clear()
	{
		bounds = new Bounds(transform.position, Vector3.zero);
		lastPosition = transform.position;
		// Child 0 is taken each time because unparenting removes it from the child list; this
		// detaches every child, including ones not in boundsObjects.
		while(transform.GetChildCount() > 0)
		{
			Transform child = transform.GetChild(0);
			child.parent = null;
		}
		boundsObjects.Clear();
		boundsObjectExtents.Clear();
	}
	
	void Start()
	{
		Init();
	}

	/// <summary>
	/// Needs at least one collider. Starting from the first collider's bounds, not a zero-size box,
	/// keeps any other point out of the result.
	/// </summary>
	static Bounds GetBoundsFromColliderList(List<Collider> colliders)
	{
		Bounds outBounds = colliders[0].bounds;
		for(int i = 1; i < colliders.Count; ++i)
		{
			outBounds.Encapsulate(colliders[i].bounds);
		}
		return outBounds;
	}

	public Vector3 GetExtentsForObject(int idx)
	{
		return boundsObjectExtents[idx];
	}

	public void AddBoundsObject(GameObject newObject)
	{
		AddBoundsObject(newObject, true);
	}

	public void AddBoundsObject(GameObject newObject, bool isVertical)
	{
		Init();

		boundsObjects.Add(newObject);
		boundsObjectExtents.Add(Vector3.zero);
		
		// Starts at the object's pivot, so the extents stored below cover the pivot as well as the
		// colliders.
		Bounds childBounds = new Bounds(newObject.transform.position, Vector3.zero);
		newObject.transform.parent = this.transform;
				
		Component[] childColliders = newObject.GetComponentsInChildren(typeof(Collider));

		// The object stays parented and listed with zero extents, but it is not moved and the
		// bounds do not grow.
		if(childColliders.Length == 0)
		{
			GeneratedPlugin.DebugLogError(newObject.name + " needs a collider");
			return;
		}
		
		List<Collider> colliderList = new List<Collider>();

		foreach(Collider collider in childColliders)
		{
			colliderList.Add(collider);
			childBounds.Encapsulate(collider.bounds);
		}

		// Stored before the move, which is fine because moving does not change extents.
		boundsObjectExtents[boundsObjectExtents.Count - 1] = childBounds.extents;
		
		Bounds colliderBounds = GetBoundsFromColliderList(colliderList);
		Vector3 objectCenter = colliderBounds.center;
		Vector3 objectExtents = colliderBounds.extents;
		
		Vector3 boundsExtents = bounds.extents;
		Vector3 boundsCenter  = bounds.center;
		
		// Example: bounds center y 0, extents y 1; object center y 5, extents y 0.5 gives
		// yTranslation -6.5. The new center is -1.5, so the object's top at -1 meets the bounds'
		// bottom. The offset is divided by lossyScale to turn it into local units.
		if(isVertical)
		{
			//align top
			float yTranslation = boundsCenter.y - objectCenter.y - objectExtents.y - boundsExtents.y;

			//translate adding offset
			newObject.transform.localPosition += new Vector3(0, yTranslation / transform.lossyScale.y, 0);
			//remove x and z offset
			newObject.transform.localPosition = new Vector3(0, newObject.transform.localPosition.y, 0);
		}
		else
		{
			//align left
			float xTranslation = boundsCenter.x - objectCenter.x + objectExtents.x + boundsExtents.x;

			//translate adding offset
			newObject.transform.localPosition += new Vector3(xTranslation / transform.lossyScale.x, 0, 0);
			//remove y and z offset
			newObject.transform.localPosition = new Vector3(newObject.transform.localPosition.x, 0, 0);
		}
		
		// Measured again because the move above shifted the world-space collider bounds.
		colliderBounds = GetBoundsFromColliderList(colliderList);
		bounds.Encapsulate(colliderBounds);
		
		// Brings lastPosition and lastScale up to date with the transform.
		Update();
	}

	void UpdateScaledBounds()
	{
		Vector3 newScale = transform.lossyScale;

		// Per-axis ratio of new to old scale. Example: a scale of 1 becoming 2 doubles the extents
		// and the center's offset from the transform.
		Vector3 scaleFactor = new Vector3(newScale.x/lastScale.x, newScale.y/lastScale.y, newScale.z/lastScale.z);
		lastScale = newScale;
		
		//update bounds extents
		bounds.extents = Vector3.Scale(bounds.extents, scaleFactor);
		
		//update bounds center
		Vector3 centerOffset = bounds.center - transform.position;
		centerOffset = Vector3.Scale(centerOffset, scaleFactor);
		bounds.center = transform.position + centerOffset;
	}

	public void Update()
	{
		if(lastPosition != transform.position)
		{
			// Follows position by the change since the last frame only.
			bounds.center += transform.position - lastPosition;
			lastPosition = transform.position;
		}
		
		if(lastScale != transform.lossyScale)
		{
			UpdateScaledBounds();
		}
	}
	
	void OnDrawGizmos()
	{
		Vector3 center = bounds.center;
		Vector3 extents = bounds.extents;

		// Draws the bounds as a rectangle in the XY plane at the center's depth.
		Gizmos.DrawLine(center + new Vector3(extents.x, extents.y, 0), center + new Vector3(-extents.x, extents.y, 0));
		Gizmos.DrawLine(center + new Vector3(extents.x, -extents.y, 0), center + new Vector3(-extents.x, -extents.y, 0));
		Gizmos.DrawLine(center + new Vector3(extents.x, -extents.y, 0), center + new Vector3(extents.x, extents.y, 0));
		Gizmos.DrawLine(center + new Vector3(-extents.x, -extents.y, 0), center + new Vector3(-extents.x, extents.y, 0));
	}
}
