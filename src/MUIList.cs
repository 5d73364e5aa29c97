using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A UI list: rows laid out one after another along direction by a MUIMultiBounds child, shown
/// elementsPerPage at a time. Dragging it (by more than dragDistance pixels) or the mouse wheel
/// turns the page.
/// </summary>
public class MUIList : MUIElement
{
	public MUIListDirection direction = MUIListDirection.Vertical;
	public int elementsPerPage = 1;
	public float dragDistance = 20f;
	public MUIMultiBounds content;
	/// <summary>
	/// Where the list's entries are in the game data; when set, the list fills itself with their rows at start.
	/// </summary>
	[RequireType(typeof(ListDataWrapper))]
	public RemoteSyncFolderRef listDataPath = new RemoteSyncFolderRef();

	public event Action<int> MUIListPageChanged;

	public int page { get; private set; }

	private List<GameObject> elements = new List<GameObject>();
	private Vector3 dragStart;

	void Awake()
	{
		inputFlags = MUIInputFlags.Draggable;
	}

	public override void Start()
	{
		base.Start();
		if (!string.IsNullOrEmpty(listDataPath))
		{
			ListEntryData.CreateEntries(this, ((ListData)JsonManager.JsonData[listDataPath]).entries);
		}
	}

	// Rows are refreshed each time the list is shown, so they match data that changed while it was hidden.
	void OnEnable()
	{
		if (elements.Count > 0)
		{
			ListEntryData.RefreshEntries(elements[0].transform);
		}
	}

	MUIMultiBounds Content()
	{
		if (content == null)
		{
			content = new GameObject("content", typeof(MUIMultiBounds)).GetComponent<MUIMultiBounds>();
			content.gameObject.layer = gameObject.layer;
			content.transform.parent = transform;
			content.transform.localPosition = Vector3.zero;
		}
		return content;
	}

	public void AddListElement(GameObject element)
	{
		Content().AddBoundsObject(element, direction == MUIListDirection.Vertical);
		elements.Add(element);
		ShowPage();
	}

	/// <summary>
	/// Unparents every row (the caller destroys or reuses them) and goes back to page 0.
	/// </summary>
	public void Clear()
	{
		Content().transform.localPosition = Vector3.zero;
		content.clear();
		elements.Clear();
		page = 0;
	}

	int PageCount()
	{
		return Mathf.Max(1, (elements.Count + elementsPerPage - 1) / elementsPerPage);
	}

	/// <summary>
	/// Goes to the page (clamped to the pages there are); MUIListPageChanged is raised only when
	/// the page changes.
	/// </summary>
	public void SetPage(int newPage)
	{
		newPage = Mathf.Clamp(newPage, 0, PageCount() - 1);
		if (newPage == page)
		{
			return;
		}
		page = newPage;
		ShowPage();
		if (MUIListPageChanged != null)
		{
			MUIListPageChanged(page);
		}
	}

	void ShowPage()
	{
		// The page's first row is moved to where row 0 sits.
		int first = page * elementsPerPage;
		if (first < elements.Count)
		{
			Content().transform.localPosition = elements[0].transform.localPosition - elements[first].transform.localPosition;
			content.Update();
		}
	}

	public override bool DoEvent(MUIEvent ev)
	{
		switch (ev)
		{
		case MUIEvent.MouseDown:
			dragStart = InputEx.mousePosition;
			break;
		case MUIEvent.DragEnd:
			// Dragging up (vertical) or left (horizontal) brings the next page.
			Vector3 moved = InputEx.mousePosition - dragStart;
			float along = (direction == MUIListDirection.Vertical) ? moved.y : -moved.x;
			if (Mathf.Abs(along) > dragDistance)
			{
				SetPage(page + ((along > 0) ? 1 : -1));
			}
			break;
		case MUIEvent.ScrollDown:
			SetPage(page + 1);
			return true;
		case MUIEvent.ScrollUp:
			SetPage(page - 1);
			return true;
		}
		return base.DoEvent(ev);
	}
}
