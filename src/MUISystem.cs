using UnityEngine;
using System.Collections.Generic;

// The MUISystem is the core class around which all UI logic is centered around
// This handles all user input and sends it to the appropriate clickable and draggable MUIComponents
// This handles resetting the screen size settings as well

[ExecuteInEditMode]
[RequireComponent(typeof(MUISounds))]
public class MUISystem : MonoBehaviour
{
	public const float UI_WORLD_SCALE = 0.01f;	// scale of all mui gui components to world
	public const float UI_FULL_DEPTH = 1000;// how far the GUI can render
	
	public const int MAX_NUM_CHARS = 1024;	// maximum charcaters for BitmapText to render
	public const int MAX_NUM_LINES = 64;	// maximum lines

	public static bool simulateBuild = false;// should we simulate a build

	private LayerMask _HudMask = (LayerMask)0;
	public LayerMask HudMask
	{
		get
		{
			// The mask is looked up lazily; if no Hud layer exists it stays zero and the lookup
			// and error repeat on every access.
			if(_HudMask == ((int) 0))
			{
				_HudMask = 1 << LayerMask.NameToLayer("Hud");
				if(_HudMask == ((int) 0))
				{
					GeneratedPlugin.DebugLogError("You need to have a Hud layer in tags");
				}
			}
			return _HudMask;
		}
	}

	public int guiWidth = 960;// the override for the design width
	public int guiHeight = 640;//the override for the design height
			
	private static MUISystem _instance = null;		
	
	private Camera _camera = null;// cached camera component 
	private int oldScreenWidth;//the screen width from a couple of frames ago
	private int oldScreenHeight;//the screen height from a couple of frames ago
	private int lastUpdateFrame;// what frame was the input update done
	
	private List<MUIElement> mouseElements = new List<MUIElement>();// all the muielements that the cursor contacts

	private MUIElement clickElementCurrent;// the clickable element for the current frame		
	private MUIElement dragElementCurrent; // the dragable for the current frame

    private enum InputState 
	{
		Nothing,            // Nothing is going on, we aren't looking for anything
		HandleClickable,    // We think someone is clicking on something or hovering over something
		HandleDraggable     // We KNOW someone is dragging something
	};

	private InputState inputState = InputState.Nothing; // our input state
    private Vector3 lastMouseLoc = Vector3.zero;// the last mouse location

    private MUIElement mouseOverClick = null;// the current mouse over clickables

    private MUIElement lastClickElementCurrent;// the last clickable element
    private float lastClickTime = 0.0f;// the last time I clicked something.

    const float DOUBLE_CLICK_TIME = 0.3f;        // maximum time between single clicks to be considered a double click

    private MUIElement activeClickable = null;// the clickable thing I am attempting to interact with
    private MUIElement activeDraggable = null;// the draggable thing that I am attempting to interact with

 	
	public static MUISystem instance
	{
		get
		{
			if(_instance == null)
			{
				// Finds an existing system first and creates a new object only if none exists;
				// extra systems destroy themselves in Start.
				_instance = Util.FindExpensivelyObjectOfType(typeof(MUISystem)) as MUISystem;
				if(_instance == null)
				{
					GameObject systemObject = new GameObject("MUISystem", typeof(MUISystem));
					_instance = systemObject.GetComponent<MUISystem>();
				}
			}
			return _instance;
		}
	}
	
	public Camera camera
	{
		get
		{
			if(_camera == null)
			{
				_camera = transform.GetComponent(typeof(Camera)) as Camera;
				if(_camera == null)
				{
					_camera = gameObject.AddComponent(typeof(Camera)) as Camera;
				}
			}
			return _camera;
		}
	}

	public void UpdateData()
	{		
		if(MUISystemOptions.instance != null)
		{
			guiWidth = MUISystemOptions.instance.guiWidth;
			guiHeight = MUISystemOptions.instance.guiHeight;

			//Load UI Sound
			MUISounds muiSounds = GetComponent <MUISounds>();
			if (muiSounds != null)
			{
				muiSounds.uiMouseOver = MUISystemOptions.instance.uiMouseOver;
				muiSounds.uiSelect = MUISystemOptions.instance.uiSelect;
			}
		
		}
		else
		{
			GeneratedPlugin.DebugLogError("Internal UI error. Cannot find UI system options.");
		}

	}

	public bool MouseOverUI()
	{
		if(clickElementCurrent != null || dragElementCurrent != null)
		{
			return true;
		}
		
		return false;
	}

	void UpdateMouseElements()
	{
		Ray screenRay = camera.ScreenPointToRay(InputEx.mousePosition);
		RaycastHit[] hits = Physics.RaycastAll(screenRay, UI_FULL_DEPTH, HudMask);	// We want to ignore clicks on invisible layers	
		
		mouseElements.Clear();
		for(int i=0; i<hits.Length; i++)
		{
			MUIElement element = (MUIElement) hits[i].collider.gameObject.GetComponent(typeof(MUIElement));
            if (element != null)
            {
				mouseElements.Add(element);
			}
		}
		
		// Elements are sorted by their own Compare so index 0 is the element that takes input
		// first.
		mouseElements.Sort((MUIElement c1, MUIElement c2) => { return c1.Compare(c2); });
		GetCurrentClickAndDragElements();
	}

	/// <summary>
	/// The front element wins. If it only drags, the second element may still take clicks, so a
	/// button over a scroll area gets both roles.
	/// </summary>
	void GetCurrentClickAndDragElements()
	{
		clickElementCurrent = null;
		dragElementCurrent = null;

		if(mouseElements.Count > 0)
		{
			if(mouseElements[0].isClickable())
			{
				clickElementCurrent = mouseElements[0];

				if(mouseElements[0].isDraggable())
				{
					dragElementCurrent = mouseElements[0];
				}
			}
			else if(mouseElements[0].isDraggable())
			{
				dragElementCurrent = mouseElements[0];

				if(mouseElements.Count > 1)
				{
					if(mouseElements[1].isClickable())
					{
						clickElementCurrent = mouseElements[1];
					}
				}
			}
			else
			{
				GeneratedPlugin.DebugLogError("Should be flagged click or drag");
			}
		}
	}

	MUIElement GetFirstElement()
	{
		if(mouseElements.Count == 0)
		{
			return null;
		}
		return mouseElements[0];
	}

	MUIElement GetSecondElement()
	{
		if(mouseElements.Count <= 1)
		{
			return null;
		}
		return mouseElements[1];
	}

    public void CheckInput()
    {
		// Runs at most once per frame, however many callers ask for input.
		if(lastUpdateFrame == Time.frameCount)
		{
     		return;
		}
		lastUpdateFrame = Time.frameCount;
		
		bool consumeMouse = false;
		bool consumeWheel = false;
	
        UpdateMouseElements();

        switch (inputState)
        {
            case InputState.Nothing:
                CheckNothing(ref consumeMouse, ref consumeWheel);
                break;
            case InputState.HandleClickable:
                CheckClickable(ref consumeMouse, ref consumeWheel);
                break;
            case InputState.HandleDraggable:
                CheckDraggable(ref consumeMouse, ref consumeWheel);
                break;
        };

		if(consumeMouse)
		{
			InputEx.ConsumeMouseButtons();
		}
		if(consumeWheel)
		{
			InputEx.ConsumeMouseWheel();
		}
		
		// Stored after the state handlers run, so the next frame measures movement since this one.
		lastMouseLoc = InputEx.mousePosition;
	}

    public void CheckNothing(ref bool consumeMouse, ref bool consumeWheel)
    {
		bool mouseDown = InputEx.GetMouseButtonDown(0);
		
		HandleMouseOver(mouseDown);
		HandleMouseDown(mouseDown);
		HandleScrollWheel(ref consumeWheel);
		
	}

	void HandleMouseOver(bool mouseDown)
	{
		// Hover events are skipped on phones, where there is no pointer without a touch.
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			return;
		}
		
		if(clickElementCurrent != mouseOverClick)
		{
			if(mouseOverClick != null)
			{
				mouseOverClick.DoEvent(MUIEvent.MouseLeave);
			}

			// A new hover is not sent while the button is going down, so only the leave is sent on
			// the press frame.
			if(clickElementCurrent != null && !mouseDown)
			{
				clickElementCurrent.DoEvent(MUIEvent.MouseOver);

				if(mouseOverClick != clickElementCurrent)
				{
					clickElementCurrent.DoEvent(MUIEvent.NewMouseOver);
				}
			}
			
			mouseOverClick = clickElementCurrent;
		}
	}

    void HandleMouseDown(bool mouseDown)
    {
        if (mouseDown)
        {
            lastClickElementCurrent = clickElementCurrent;
            activeClickable = clickElementCurrent;

            if (activeClickable != null)
            {
                activeClickable.DoEvent(MUIEvent.MouseDown);
            }

            activeDraggable = dragElementCurrent;

            // The drag element receives its own MouseDown only if it is not also the clicked
            // element, so no element gets two.
            if (activeDraggable != null && activeClickable != activeDraggable)
            {
                activeDraggable.DoEvent(MUIEvent.MouseDown);
            }

            inputState = InputState.HandleClickable;
        }
    }

	void HandleScrollWheel(ref bool consumeWheel)
	{
		// The wheel goes to activeDraggable, the element from the last press, not the one under
		// the pointer now.
		if(activeDraggable != null)
		{
			float axisInput = InputEx.GetAxis("Mouse ScrollWheel");
			if(axisInput < 0.0f)
			{
				bool scrollDownHandled = activeDraggable.DoEvent(MUIEvent.ScrollDown);
				if(scrollDownHandled)
				{
					consumeWheel = true;
				}
			}
			else if(axisInput > 0.0f)
			{
				bool scrollUpHandled = activeDraggable.DoEvent(MUIEvent.ScrollUp);
				if(scrollUpHandled)
				{
					consumeWheel = true;
				}
			}
		}
	}

    public void CheckClickable(ref bool consumeMouse, ref bool consumeWheel)
    {
        if (InputEx.GetMouseButton(0))
        {
            if (activeDraggable != null)
            {
                consumeMouse = true;
                Vector3 diff = lastMouseLoc - InputEx.mousePosition;
                // Movement of more than 2 pixels in one frame turns a press into a drag (squared
                // length over 4).
                if (diff.sqrMagnitude > 4)
                {
                    inputState = InputState.HandleDraggable;
					if(activeClickable != null)
					{
                        activeClickable.DoEvent(MUIEvent.MouseLeave);
					}
					
					activeDraggable.DoEvent(MUIEvent.DragBegin);
				}
            }

            // Leaving the pressed element sends MouseLeave; moving back onto it sends MouseDown
            // again so it shows as pressed.
            if (lastClickElementCurrent != clickElementCurrent)
            {
                if (clickElementCurrent == null) 
				{
                    if (activeClickable != null)
                    {
                        activeClickable.DoEvent(MUIEvent.MouseLeave);
                    }
                }
                else if (clickElementCurrent == activeClickable)
                {
                    if (activeClickable != null)
                    {
                        activeClickable.DoEvent(MUIEvent.MouseDown);
                    }
                }
            }
			

            lastClickElementCurrent = clickElementCurrent;
        }
        else
        {
            if (activeDraggable != null && activeClickable != activeDraggable)
            {
                activeDraggable.DoEvent(MUIEvent.MouseUp);
            }

            // A click counts only if the button is released over the element it was pressed on.
            if (clickElementCurrent != null && activeClickable == clickElementCurrent)
            {
                activeClickable.DoEvent(MUIEvent.MouseUp);
                // A second click within 0.3 seconds tries DoubleClick first and falls back to a
                // normal Click if it is not handled.
                if (Time.time - lastClickTime < DOUBLE_CLICK_TIME)
                {
                    bool doubleClickHandled = clickElementCurrent.DoEvent(MUIEvent.DoubleClick);
                    if (!doubleClickHandled)
                    {
                        clickElementCurrent.DoEvent(MUIEvent.Click);
                    }
                }
                else
                {
                    clickElementCurrent.DoEvent(MUIEvent.Click);
                }
                lastClickTime = Time.time;
            }
            inputState = InputState.Nothing;
        }
    }

	public void CheckDraggable(ref bool consumeMouse, ref bool consumeWheel)
	{
		if(InputEx.GetMouseButton(0))
		{
			consumeMouse = true;
		}
		else
		{
			// DragEnd also goes to the element under the pointer on release, so a drop target
			// learns about it.
			if(activeDraggable != dragElementCurrent && dragElementCurrent != null)
			{
				dragElementCurrent.DoEvent(MUIEvent.DragEnd);
			}
			// There is no null check here; this state is only entered from CheckClickable when
			// activeDraggable is set.
			activeDraggable.DoEvent(MUIEvent.DragEnd);
			inputState = InputState.Nothing;
		}
	}
	
	void Start()
	{
		// Only the first system lives on across scene loads; any later copy removes its whole game
		// object.
		if (instance == this)
		{
			DontDestroyOnLoad(this);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	void OnEnable()
	{
		// Copies other than the singleton skip setup so they do not change the shared camera or
		// text buffers.
		if(instance != this)
		{
			return;
		}
		UpdateData();
		UpdateCamera(camera.pixelWidth, camera.pixelHeight);
		
		oldScreenWidth = Screen.width;
		oldScreenHeight = Screen.height;
		
		BitmapText.InitBuffers(MAX_NUM_CHARS, MAX_NUM_LINES);
	}

	public void Update()
	{
		if(oldScreenWidth != Screen.width || oldScreenHeight != Screen.height)
		{
			HandleResolutionChanged();
			oldScreenWidth = Screen.width;
			oldScreenHeight = Screen.height;
		}
		
		if(Application.isPlaying)
		{
			InputEx.UpdateInput();
		}
	}

	void HandleResolutionChanged()
	{
		UpdateCamera(camera.pixelWidth, camera.pixelHeight);
	}

	void UpdateCamera(float width, float height)
	{
		if(Camera.mainCamera != null)
		{
			// The Hud layer is taken out of the main camera so interface objects are drawn only by
			// this camera.
			Camera.mainCamera.cullingMask = Camera.mainCamera.cullingMask & ~(HudMask);
		}
		
		float x = 0;
		float y = 0;
		
		// Direct3D puts pixel centres half a pixel off, so the camera is shifted half a pixel (in
		// world units) to keep sprites sharp.
		if(SystemInfo.graphicsDeviceVersion.StartsWith("Direct"))
		{
			x += 0.5f * UI_WORLD_SCALE;
			y -= 0.5f * UI_WORLD_SCALE;
		}
		transform.position = new Vector3(x, y, transform.position.z);
		
		// Only depth is cleared so the interface draws over the scene, and the high depth makes it
		// render last.
		camera.clearFlags = CameraClearFlags.Depth;
		camera.nearClipPlane = 0.3f;
		camera.farClipPlane = 10;
		camera.depth = 150;
		camera.orthographic = true;

		// Calculate game window size
		float guiAspect = (float) guiWidth / (float) guiHeight;
		// The design aspect is checked against the window: a 960 by 640 design at 1024 by 768
		// gives 768 times 1.5, or 1152, which is wider than 1024.
		float curWindowHeight = height * guiAspect;
		float windowAspect = width / height;

		// We now have an aspect ratio:
		// if it's larger than our actual aspect ratio, we need to restrict the height so we don't see vertically
		if(curWindowHeight > width)
		{
			// When the window is narrower than the design, the design width is fitted and more
			// height shows; 960 over 1.333 gives 720, so the size is 3.6.
			camera.orthographicSize = ((guiWidth / windowAspect) / 2) * UI_WORLD_SCALE;
		}
		else
		{
			// Otherwise the design height is fitted and extra width shows at the sides; 640 gives
			// 3.2.
			camera.orthographicSize = (guiHeight / 2f) * UI_WORLD_SCALE;
		}

		camera.cullingMask = HudMask;
	}
}
