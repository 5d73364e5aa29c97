/*
 * Runs the in-game HUD. Each Update refreshes the speed readout, times out the trick and goal
 * popups, and steps a trick-input state machine over four on-screen buttons. A press on a button,
 * by mouse ray or by keyboard or controller key, starts a path through the buttons. Code changes
 * state only by writing nextInputState, which Update copies into inputState at the start of a
 * frame while restarting trickInputTimer. A finished path becomes an A–D letter string that is
 * looked up as a trick and stored on the active character. Tricks finished in the air collect in
 * tricksPerformed until JumpLanded scores them with spins and flips, and RailLanded scores rails.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GUIHudScreen : GUIScreenBase
{
    /// <summary>
    /// Resolves through DisabledSingleton, so every caller shares one HUD object.
    /// </summary>
    public static GUIHudScreen instance
    {
        get
        {
            return DisabledSingleton<GUIHudScreen>.instance;
        }
    }

    /// <summary>
    /// Wires the pause button, builds the four trick buttons and loads the pooled prefabs that the
    /// line drawing, knobs and finger trail need.
    /// </summary>
    protected void Start()
    {
        button_pause.SetClickCallback(new MUICallback(OnBtnPauseClicked));

        // Button i takes element i of each parallel array. This order fixes the letter each button
        // produces in GetTrickInputString: index 0 is A and index 3 is D.
        for (int i = 0; i < 4; i++)
            trickData.Add(new TrickButtonData(touchedImages[i], idleImages[i], lockedInImages[i], errorImages[i], trickCollision[i]));

        lineKnobPrefab = AssetManager.instance.GetAsset<Transform>("LineKnob");
        lineKnobStartPrefab = AssetManager.instance.GetAsset<Transform>("LineKnobStart");
        trailPrefab = AssetManager.instance.GetAsset<Transform>("TrickInputTrail");
        lineRendererPrefab = AssetManager.instance.GetAsset<Transform>("TrickSelectionLine");

        // The layer is looked up only once. It is later turned into the bit mask that limits the
        // cursor raycast to trick buttons.
        if (trickCollisionLayer == -1)
            trickCollisionLayer = LayerMask.NameToLayer("TrickButton");
    }

    /// <summary>
    /// The four image arrays and trickCollision must each hold at least four entries in the same
    /// button order, or Start fails when it indexes them.
    /// </summary>
    public MUIImage[] touchedImages = new MUIImage[4];
    public MUIImage[] idleImages = new MUIImage[4];
    public MUIImage[] lockedInImages = new MUIImage[4];
    public MUIImage[] errorImages = new MUIImage[4];

    public BitmapTextRenderer scoreText;
    public BitmapTextRenderer speedText;

    public BitmapTextRenderer trickText;
    public BitmapTextRenderer trickText2;
    public BitmapTextRenderer trickText3;
    public BitmapTextRenderer trickText3OL;

    public BitmapTextRenderer coinsText;
    public BitmapTextRenderer multiplierText;

    public GameObject nextGoalScreen;
    public BitmapTextRenderer nextGoalDetails;
    public BitmapTextRenderer nextGoalName;

    public GameObject goalCompleteScreen;
    public BitmapTextRenderer goalCompleteDetails;

    public GameObject scoreGateScreen;
    public BitmapTextRenderer scoreGateDetails;

    public GameObject multiplierGateScreen;
    public BitmapTextRenderer multiplierGateDetails;

    public GameObject cashGateScreen;
    public BitmapTextRenderer cashGateDetails;

    public GameObject trickNailedScreen;
    public BitmapTextRenderer trickNailedDetails;

    public GameObject quickComboScreen;
    public BitmapTextRenderer quickComboDetails;

    public GameObject comboTimerScreen;
    public BitmapTextRenderer comboTimerText;

    public GameObject tutorialScreen;
    public BitmapTextRenderer tutorialText;
    public Transform tutorialAnchor;

    public Transform facebookArrow;
    public Transform facebookFrame;

    public MUIButton button_pause;

    /// <summary>
    /// When set, a path that matches no trick marks its buttons with the error state and draws no
    /// connecting lines.
    /// </summary>
    public bool detectInputErrors;

    public bool showFingerTrail;
    public bool showButtonConnections;
    /// <summary>
    /// Chooses when connection lines appear. With this set, knobs and segments are created as each
    /// button is entered; without it, EvaluateInput animates the whole path afterward through
    /// DrawingPath.
    /// </summary>
    public bool showButtonConnectionsAsEntered;

    public GameObject trickInputScreen;
    public GameObject trickBGCollision;
    public GameObject[] trickCollision = new GameObject[4];
    /// <summary>
    /// Every spawned knob and line renderer is tracked here so that ResetTrickButtons can return it
    /// to the pool.
    /// </summary>
    List<GameObject> lineKnobs = new List<GameObject>();
    List<LineRenderer> lineRenderers = new List<LineRenderer>();
    Transform lineKnobPrefab;
    Transform lineKnobStartPrefab;
    Transform trailPrefab;
    Transform lineRendererPrefab;
    GameObject trail;

    /// <summary>
    /// inputState is the state acted on this frame. nextInputState is the requested state, and
    /// Update applies it at the start of the next frame.
    /// </summary>
    TrickInputState inputState;
    TrickInputState nextInputState;
    float trickInputTimer = 0f; // seconds since the input state last changed
    float trickStringTimer = 0f;

    /// <summary>
    /// trickData holds the four buttons in fixed order. inputData holds the buttons touched in the
    /// current path, in touch order, and may repeat one only in a special trick.
    /// </summary>
    List<TrickButtonData> trickData = new List<TrickButtonData>();
    List<TrickButtonData> inputData = new List<TrickButtonData>();
    /// <summary>
    /// Used only during a special attempt. specialLastIdx is the button that completed the first
    /// four inputs, and specialNextIdx is the button that must be touched next to finish the
    /// special.
    /// </summary>
    int specialLastIdx = -1;
    int specialNextIdx = -1;
    bool isAttemptingSpecialTrick;
    bool didSpecialTrick;
    /// <summary>
    /// -1 means the layer has not been looked up yet.
    /// </summary>
    int trickCollisionLayer = -1;
    string trickResult = String.Empty;
    /// <summary>
    /// Each entry in tricksPerformed pairs by index with the held time at the same index in
    /// trickDurations. Both lists are filled together in TrickComplete and cleared together in
    /// ClearTricks.
    /// </summary>
    List<TrickEntry> tricksPerformed = new List<TrickEntry>();
    List<float> trickDurations = new List<float>();
    /// <summary>
    /// Set by other code before a jump. JumpLanded compares its required input against each
    /// performed trick and then clears it.
    /// </summary>
    internal Jump activeNailTheTrickJump = null;

    /// <summary>
    /// Goal details that arrive while the goal popup is already showing wait here and are shown in
    /// arrival order.
    /// </summary>
    List<string> goalCompleteQueue = new List<string>();

    /// <summary>
    /// ActivateTutorial only records the request. The text is applied and the screen shown on the
    /// next gameplay Update.
    /// </summary>
    bool activateTutorialText;
    string tutorialTextValue = String.Empty;

    /// <summary>
    /// A reused buffer that GetHudColliders refills every call, so it never holds results from an
    /// earlier frame.
    /// </summary>
    List<Collider> colliders = new List<Collider>();

    /// <summary>
    /// Lets SetSpeed skip rebuilding the speed string when the value has not changed.
    /// </summary>
    private float lastSpeed;

    private bool usingController;
	
	// line stuff
	Vector3 lineDepthOffset = new Vector3(0f, 0f, -1f);
	float lineDrawSpeed = 1200; // px/s
	
	List<Vector3> linePath = new List<Vector3>(); // all the points we're going to draw, in order
	int nextLinePointIndex = 0; // index of the next point to draw in the line path
	float totalPathLength = 0f; // distance along the path from first to last point
	float curPathLength = 0f; // distance we've gone through the line so far
	
	LineRenderer curLineRenderer;

    /// <summary>
    /// Work here is skipped outside play mode and outside gameplay, so the popup timers and trick
    /// input pause together with gameplay.
    /// </summary>
    public virtual void Update()
    {
        if (!Application.isPlaying)
            return;

        if (GameManager.instance == null || !GameManager.instance.IsGameplay())
            return;

        if (activateTutorialText)
        {
            tutorialText.SetText(tutorialTextValue);
            activateTutorialText = false;
            Util.SetActive(tutorialScreen, true);
        }

        // Runs every frame, but SetSpeed only rewrites the text when the value changes.
        SetSpeed(GameManager.skater.speed);

        // translate mouse cursor position to world coordinates
        Vector3 mouseScreenPos = MUISystem.instance.camera.ScreenToWorldPoint(InputEx.mousePosition);

        // Once the intro animation has stopped or run past its length, GoalComplete(null) hides
        // the popup and shows the next queued goal, if there is one.
        if (goalCompleteScreen.active)
        {
            if (!goalCompleteScreen.animation.IsPlaying("HudGoalCompleteOn") || (goalCompleteScreen.animation["HudGoalCompleteOn"].time > goalCompleteScreen.animation["HudGoalCompleteOn"].length))
                GoalComplete(null);
        }

        // DisplayTrickString sets the timer to 4 seconds. The four trick labels are hidden
        // together when it runs out.
        if (trickText != null && trickText.gameObject.active == true)
        {
            trickStringTimer -= Time.deltaTime;

            if (trickStringTimer <= 0f)
            {
                Util.SetActive(trickText.gameObject, false);
                Util.SetActive(trickText2.gameObject, false);
                Util.SetActive(trickText3.gameObject, false);
                Util.SetActive(trickText3OL.gameObject, false);
            }
        }


        // Applying the requested state here means a change made anywhere takes effect on the next
        // frame, and the restarted timer measures time spent in the new state.
        if (inputState != nextInputState)
        {
            inputState = nextInputState;
            trickInputTimer = 0f;

            // While the tricks tutorial stage is active, input is not allowed to stay disabled. It
            // is reactivated, and the resulting Idle state is applied in this same frame.
            if (inputState == TrickInputState.Disabled && TutorialManager.IsTutorialStageActive(TutorialStage.Tricks)) {
                ActivateTrickInput ();
                inputState = nextInputState;
            }
        }

        trickInputTimer += Time.deltaTime;

        switch (inputState)
        {
            case TrickInputState.Idle:

                // Reset on every idle frame. GetHudColliders sets it again only if a key or
                // controller button supplied the hit.
                usingController = false;
                // Passing true requires the press to begin this frame, so a finger held down from
                // an earlier path cannot start a new one.
                GetHudColliders(mouseScreenPos, true);

                if (colliders.Count > 0)
                {
                    for (int i = 0; i < colliders.Count; i++)
                    {
                        Collider collider = colliders[i];
                        // The background collider stops the ray across the grid, but it is not a
                        // button, so it is skipped.
                        if (collider == trickBGCollision.collider)
                            continue;

                        for (int j = 0; j < trickData.Count; j++)
                        {
                            if (collider == trickData[j].collisionObject.collider)
                            {
                                GameSounds.PlayClip(GameSounds.instance.trickButtonPressed);
                                if (showFingerTrail)
                                {
                                    Vector3 trailPos = mouseScreenPos;
                                    trailPos.z = transform.position.z - 3f;
                                    // The trail is placed 3 units below the HUD's z and follows
                                    // the cursor while the path is active.
                                    trail = (Pool.Instantiate(trailPrefab, trailPos, Quaternion.identity) as Transform).gameObject;
                                }
                                if (showButtonConnections && showButtonConnectionsAsEntered)
                                {
                                    Vector3 sphereCreatePos = trickData[j].collisionObject.transform.position + lineDepthOffset;
                                    CreateLineKnob(sphereCreatePos);
                                }

                                // A new path always starts with exactly this one button, and all
                                // special-trick tracking is cleared.
                                inputData.Clear();
                                inputData.Add(trickData[j]);
                                trickData[j].SetState(TrickButtonState.Active);
                                nextInputState = TrickInputState.Active;

                                isAttemptingSpecialTrick = false;
                                didSpecialTrick = false;
                                specialLastIdx = -1;
                                specialNextIdx = -1;

                                break;
                            }
                        }

                        // Stops scanning other hits once a button has started a path, so only one
                        // button can begin it.
                        if (nextInputState != inputState) break;
                    }
                }
                break;

            case TrickInputState.Active:
                // With a key or controller, the path continues without a mouse button held down.
                if (InputEx.GetMouseButton(0) || usingController)
                {
                    if (showFingerTrail) { Vector3 trailPos = mouseScreenPos; trailPos.z = transform.position.z - 3f; trail.transform.position = trailPos; }

                    // Each path gets one second. trickInputTimer restarted when the state became
                    // Active.
                    if (trickInputTimer >= 1f)
                    {
                        nextInputState = TrickInputState.EvaluateInput;
                        trickResult = "out of time";
                        break;
                    }

                    // Passing false accepts a held button rather than a fresh press.
                    GetHudColliders(mouseScreenPos, false);

                    if (colliders.Count > 0)
                    {
                        for (int i = 0; i < colliders.Count; i++)
                        {
                            Collider collider = colliders[i];
                            if (collider == trickBGCollision.collider)
                                continue;

                            for (int j = 0; j < trickData.Count; j++)
                            {
                                if (collider == trickData[j].collisionObject.collider)
                                {
                                    // After the first four inputs qualify for a special, only two
                                    // buttons are allowed. The required next button finishes the
                                    // trick. Resting on specialLastIdx, the button still under the
                                    // finger, is ignored. Any other button ends the path.
                                    if (isAttemptingSpecialTrick)
                                    {
                                        if (j == specialNextIdx)
                                        {
                                            inputData.Add(trickData[j]);

                                            if (showButtonConnections && showButtonConnectionsAsEntered)
                                            {
                                                Vector3 sphereCreatePos = trickData[j].collisionObject.transform.position + lineDepthOffset;
                                                CreateLineKnob(sphereCreatePos);
                                                // The new segment joins this button to the one
                                                // touched just before it, which is now second from
                                                // the end of inputData.
                                                CreateLineRenderer(sphereCreatePos, inputData[inputData.Count - 2].collisionObject.transform.position + lineDepthOffset);
                                            }

                                            didSpecialTrick = true;
                                            nextInputState = TrickInputState.EvaluateInput;
                                            trickResult = "(special) all inputs used";
                                        }
                                        else if (j != specialLastIdx)
                                        {
                                            nextInputState = TrickInputState.EvaluateInput;
                                            trickResult = "(special) double-touched a button";
                                        }
                                    }
                                    else if (trickData[j].IsInactive())
                                    {
                                        GameSounds.PlayClip(GameSounds.instance.trickButtonPressed);
                                        trickData[j].SetState(TrickButtonState.Active);
                                        inputData.Add(trickData[j]);
                                        // gameOver stays true only when no button is still
                                        // inactive, that is, when all four have been touched.
                                        bool gameOver = true;
                                        for (int z = 0; z < trickData.Count; z++)
                                        {
                                            if (trickData[z].IsInactive())
                                            {
                                                gameOver = false;
                                                break;
                                            }
                                        }
                                        if (showButtonConnections && showButtonConnectionsAsEntered)
                                        {
                                            Vector3 sphereCreatePos = trickData[j].collisionObject.transform.position + lineDepthOffset;
                                            CreateLineKnob(sphereCreatePos);
                                            CreateLineRenderer(sphereCreatePos, inputData[inputData.Count - 2].collisionObject.transform.position + lineDepthOffset);
                                        }

                                        if (gameOver)
                                        {
                                            // Once all four buttons are used, the path either
                                            // becomes a special attempt or is evaluated at once.
                                            TrickInput input = TrickEntry.GetInputFromString(GetTrickInputString());

                                            if (TrickEntry.CanPerformSpecial(input))
                                            {
                                                isAttemptingSpecialTrick = true;
                                                specialLastIdx = j;
                                                specialNextIdx = TrickEntry.GetNextSpecialIndex(input, j);

                                                GeneratedPlugin.DebugLog("attempting special!! LastIdx: " + specialLastIdx + ", NextIdx: " + specialNextIdx);
                                            }
                                            else
                                            {
                                                nextInputState = TrickInputState.EvaluateInput;
                                                trickResult = "all inputs used";
                                            }
                                        }
                                    }
                                    else if (trickData[j].IsActive())
                                    {
                                        // Staying on the most recently touched button is allowed.
                                        // Returning to any earlier active button ends the path.
                                        if (trickData[j] != inputData[inputData.Count - 1])
                                        {
                                            nextInputState = TrickInputState.EvaluateInput;
                                            trickResult = "double-touched a button";
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (!usingController)
                    {
                        nextInputState = TrickInputState.EvaluateInput;
                        trickResult = "off grid";
                    }
                }
                else
                {
                    nextInputState = TrickInputState.EvaluateInput;
                    trickResult = "released finger";
                }
                break;

            case TrickInputState.EvaluateInput:
                // Runs for exactly one frame. It resolves the path to a trick, styles the buttons
                // and decides whether lines are drawn before moving on.
                GeneratedPlugin.DebugLog("Ended trick input: " + trickResult);
                TrickInput finishedInput = TrickEntry.GetInputFromString(GetTrickInputString());
                // A completed special is recorded as ABCDA no matter what string the five touches
                // produced.
                if (didSpecialTrick) finishedInput = TrickInput.ABCDA;
                GeneratedPlugin.DebugLog("Trick Input: " + finishedInput.ToString());
                TrickEntry trick = TrickEntry.GetTrickEntry(finishedInput);
                if (trick != null)
                {
                    GameSounds.PlayClip(GameSounds.instance.trickInputConfirmed);
                    AnalyticsManager.LevelAndSessionEvent("Trick", finishedInput.ToString());
                    // The range check relies on the enum order: values from A to ABCDA are the
                    // standard tricks, and everything else counts as purchased.
                    if (finishedInput >= TrickInput.A && finishedInput <= TrickInput.ABCDA)
                    {
                        AnalyticsManager.LevelAndSessionCounter("Trick.Standard");
                        // Reports one standard trick to a challenge whose id depends on the
                        // equipment type.
                        if (GameManager.activeCharacter.type == EquipmentType.Skis)
                            ChallengeManager.instance.SetScore(378362312, 1);
                        else
                            ChallengeManager.instance.SetScore(1461938120, 1);
                    }
                    else AnalyticsManager.LevelAndSessionCounter("Trick.Purchased");

                    GeneratedPlugin.DebugLog("Setting trick: " + trick.displayName);
                    GameManager.activeCharacter.activeTrick = trick;

                    // Only a path that resolves to a trick completes the tricks tutorial stage.
                    TutorialManager.StageDone(TutorialStage.Tricks);
                }
                
                linePath.Clear();
                
                // Builds the draw path from the touched buttons in order and adds up its length.
                // For example, three buttons 100 then 80 units apart give totalPathLength 180.
                for (int i = 0; i < inputData.Count; i++)
                {
                    // Only buttons still in the active state change look. They show locked when a
                    // trick matched, or error when nothing matched and error detection is on.
                    if (inputData[i].IsActive())
                    {
                        if (detectInputErrors && trick == null)
                            inputData[i].SetState(TrickButtonState.Error);
                        else if (trick != null)
                            inputData[i].SetState(TrickButtonState.Locked);
                    }

                    linePath.Add(inputData[i].collisionObject.transform.position + lineDepthOffset);
                    
                    if (i == 0) // first node
                        totalPathLength = 0f;
                    else // not first node
                        totalPathLength += Vector3.Distance(linePath[i], linePath[i - 1]);
                }

                trickResult = String.Empty;

                if (showButtonConnections && !showButtonConnectionsAsEntered)
                {
                    // Lines are animated only for paths of two or more buttons, and only when
                    // error detection is off or a trick matched. A single valid button gets just a
                    // start knob.
                    if (inputData.Count > 1 && (!detectInputErrors || (detectInputErrors && trick != null)))
                    {
                        // The first line starts with zero length at the first button. DrawingPath
                        // then grows it toward linePath[1].
                        nextLinePointIndex = 1;
                        curLineRenderer = CreateLineRenderer(linePath[0], linePath[0]);
                        CreateLineKnob(linePath[0]);
                        curPathLength = 0f;
                        nextInputState = TrickInputState.DrawingPath;
                    }
                    else if (inputData.Count == 1 && (!detectInputErrors || (detectInputErrors && trick != null)))
                    {
                        CreateLineKnob(linePath[0]);
                        nextInputState = TrickInputState.Complete;
                    }
                    else
                        nextInputState = TrickInputState.Complete;
                }
                else
                {
                    nextInputState = TrickInputState.Complete;
                }

                break;

            // Each frame the tip advances by lineDrawSpeed times the frame time along the current
            // segment. At 1200 per second and 60 frames per second that is 20 units, so a 100-unit
            // segment closes after 5 frames.
            case TrickInputState.DrawingPath:

                curPathLength += lineDrawSpeed * Time.deltaTime;

                float lineLength = (linePath[nextLinePointIndex - 1] - linePath[nextLinePointIndex]).magnitude;

                if (curPathLength >= lineLength)
                {
                    // close current line
                    curLineRenderer.SetPosition(1, linePath[nextLinePointIndex]);
                    // Whatever passed the segment's end is kept and carried into the next segment.
                    curPathLength -= lineLength;

                    // create and close new node
                    CreateLineKnob(linePath[nextLinePointIndex]);

                    // start new line
					int prevIndex = nextLinePointIndex;
                    nextLinePointIndex++;
                    // The next segment starts at the point just reached and is already extended by
                    // the carried-over distance. When no points remain, drawing ends.
                    if (nextLinePointIndex < linePath.Count)
                        curLineRenderer = CreateLineRenderer(linePath[prevIndex], linePath[prevIndex] + (linePath[nextLinePointIndex] - linePath[prevIndex]).normalized * curPathLength);
                    else
                    {
                        nextInputState = TrickInputState.Complete;
                        break;
                    }
                }
                else
                {
                    Vector3 drawPos = linePath[nextLinePointIndex - 1] + (linePath[nextLinePointIndex] - linePath[nextLinePointIndex - 1]).normalized * curPathLength;
                    curLineRenderer.SetPosition(1, drawPos);
                    break;
                }

                break;

            case TrickInputState.Complete:
                // The result stays on screen for 0.75 seconds. Deactivating and then reactivating
                // returns pooled objects and leaves the buttons inactive, ready for a new path.
                if (trickInputTimer >= 0.75f)
                {
                    if (trail != null) { Pool.Destroy(trail, trailPrefab); }
                    DeactivateTrickInput();
                    ActivateTrickInput();
                }
                break;
        }        
    }

    /// <summary>
    /// Maps each touched button to the letter of its position in trickData. For example, buttons 2,
    /// 0, 3 give "CAD".
    /// </summary>
    string GetTrickInputString()
    {
        string input = String.Empty;

        for (int i = 0; i < inputData.Count; i++)
        {
            int idx = trickData.IndexOf(inputData[i]);

            if (idx == 0) input += "A";
            else if (idx == 1) input += "B";
            else if (idx == 2) input += "C";
            else if (idx == 3) input += "D";
        }

        return input;
    }

    /// <summary>
    /// Takes a pooled two-point line, records it for ResetTrickButtons and returns it so that
    /// DrawingPath can keep moving its end point.
    /// </summary>
    LineRenderer CreateLineRenderer(Vector3 pos1, Vector3 pos2)
    {
        Transform t = Pool.Instantiate(lineRendererPrefab, Vector3.zero, Quaternion.identity);
        LineRenderer rend = t.GetComponent<LineRenderer>();
        rend.SetVertexCount(2);
        rend.SetPosition(0, pos1);
        rend.SetPosition(1, pos2);
        lineRenderers.Add(rend);
        return rend;
    }

    /// <summary>
    /// Knobs sit 2 units below the HUD's z. The first knob of a path uses the start prefab, and
    /// ResetTrickButtons depends on that order when it returns the knobs to the pool.
    /// </summary>
    void CreateLineKnob(Vector3 pos)
    {
        pos.z = transform.position.z - 2f;
        Transform prefab = lineKnobPrefab;
        if (lineKnobs.Count == 0)
            prefab = lineKnobStartPrefab;
        Transform t = Pool.Instantiate(prefab, pos, Quaternion.identity);
        lineKnobs.Add(t.gameObject);
    }

    public void SetSpeed(float speed)
    {
        SetSpeed(speed, false);
    }

    /// <summary>
    /// Shows whole m/s next to mph. For example, 10 m/s times 2.2369363 gives "10 m/s (22 mph)".
    /// forceUpdate rewrites the text even when the value has not changed.
    /// </summary>
    public void SetSpeed(float speed, bool forceUpdate)
    {
        if (speed == lastSpeed && !forceUpdate)
            return;

        lastSpeed = speed;
        speedText.SetText(speed.ToString("N0") + " m/s (" + (speed * 2.2369363f).ToString("N0") + " mph)");
    }

    public void UpdateNextGoal()
    {
        Util.SetActive(nextGoalScreen, false);
    }

    /// <summary>
    /// Null or empty details means the current popup has finished: it hides, and the next queued
    /// entry is shown if there is one. New details are queued while the popup is visible and shown
    /// at once otherwise.
    /// </summary>
    public void GoalComplete(string details)
    {
        if (String.IsNullOrEmpty(details))
        {
            Util.SetActive(goalCompleteScreen, false);
            if (goalCompleteQueue.Count == 0) return;
            details = goalCompleteQueue[0];
            goalCompleteQueue.RemoveAt(0);
            goalCompleteDetails.SetText(details);
            Util.SetActive(goalCompleteScreen, true);
            GameSounds.PlayClip(GameSounds.instance.goalComplete);
        }
        else if (goalCompleteScreen.active)
        {
            goalCompleteQueue.Add(details);
        }
        else
        {
            // Switching the object off before switching it on again appears to restart any
            // on-enable behavior, such as the intro animation that Update checks.
            Util.SetActive(goalCompleteScreen, false);
            goalCompleteDetails.SetText(details);
            Util.SetActive(goalCompleteScreen, true);
            GameSounds.PlayClip(GameSounds.instance.goalComplete);
        }
    }
	
	/// <summary>
	/// All four gate panels hide first, so at most one is visible afterward. Invalid reuses the
	/// trick-nailed panel, and any other type leaves all four hidden.
	/// </summary>
	public void GateHit(GateType type, string details)
	{
		Util.SetActive(trickNailedScreen, false);
		Util.SetActive(cashGateScreen, false);
		Util.SetActive(scoreGateScreen, false);
		Util.SetActive(multiplierGateScreen, false);
		switch(type)
		{
		case GateType.Cash:
			cashGateDetails.SetText(details);
			Util.SetActive(cashGateScreen, true);
			break;
		case GateType.Multiplier:
			multiplierGateDetails.SetText(details);
			Util.SetActive(multiplierGateScreen, true);
			break;
		case GateType.Points:
			scoreGateDetails.SetText(details);
			Util.SetActive(scoreGateScreen, true);
			break;
		case GateType.Invalid:
			trickNailedDetails.SetText(details);
			Util.SetActive(trickNailedScreen, true);
			break;
		}
	}

    public void ActivateTutorial(string text)
    {
        activateTutorialText = true;
        tutorialTextValue = text;
    }

    public void DeactivateTutorial()
    {
        Util.SetActive(tutorialScreen, false);
    }

    public void ActivateComboTimer()
    {
        Util.SetActive(comboTimerScreen, true);
    }

    public void DeactivateComboTimer()
    {
        Util.SetActive(comboTimerScreen, false);
    }

    /// <summary>
    /// Builds text of the form "3 &lt;localized label&gt;: +0.5x" from the count and the multiplier
    /// rounded to one decimal. The object is switched off and on again so the panel is shown anew.
    /// </summary>
    public void ActivateQuickCombo(int count, float mult)
    {
        Util.SetActive(quickComboScreen, false);
        quickComboDetails.SetText(count.ToString() + " " + Util.GetLocalizedString(1803745336) + ": +" + mult.ToString("N1") + "x");
        Util.SetActive(quickComboScreen, true);
    }

    /// <summary>
    /// Acts only when input is disabled now or about to be, so a path in progress is not reset.
    /// Buttons become inactive, and Idle starts on the next frame.
    /// </summary>
    public void ActivateTrickInput()
    {
        if (inputState == TrickInputState.Disabled || nextInputState == TrickInputState.Disabled)
        {
            TutorialManager.ActivateStage(TutorialStage.Tricks);

            Util.SetActive(trickInputScreen, true);
            ToggleInputCollision(true);
            for (int i = 0; i < trickData.Count; i++)
                trickData[i].SetState(TrickButtonState.Inactive);
            nextInputState = TrickInputState.Idle;
        }
    }

    /// <summary>
    /// Returns pooled knobs, lines and button data first, then disables the buttons and their
    /// colliders. The state becomes Disabled on the next frame.
    /// </summary>
    public void DeactivateTrickInput()
    {
        ResetTrickButtons();
        Util.SetActive(trickInputScreen, false);
        for (int i = 0; i < trickData.Count; i++)
            trickData[i].SetState(TrickButtonState.Disabled);
        ToggleInputCollision(false);
        nextInputState = TrickInputState.Disabled;
    }

    void ToggleInputCollision(bool on)
    {
        for (int i = 0; i < trickCollision.Length; i++)
            trickCollision[i].active = on;
        trickBGCollision.active = on;
    }

    /// <summary>
    /// Reads the applied state, so it can lag one frame behind a pending change.
    /// </summary>
    public bool IsTrickInputActive()
    {
        return (inputState != TrickInputState.Disabled);
    }

    public void Bailed()
    {
        GameManager.instance.totalBails++;
        ClearTricks();
    }

    void ClearTricks()
    {
        tricksPerformed.Clear();
        trickDurations.Clear();
    }

    /// <summary>
    /// Writes inputState directly, not nextInputState. The next Update sees the two differ, copies
    /// nextInputState back and restarts trickInputTimer.
    /// </summary>
    public void RailLanded(bool isSwitch, Skater.TrickType railType, float duration)
    {
        inputState = TrickInputState.Disabled;

        string trickString = isSwitch ? "Switch " : String.Empty;

        AnalyticsManager.LevelAndSessionCounter("RailLanded");
      
        bool isSki = GameManager.activeCharacter.type == EquipmentType.Skis;
        // Board slides get stance words that depend on the equipment. The four 50/50 variants
        // share one label, and any other type adds no name.
        switch (railType)
        {
            case Skater.TrickType.BoardSlideBack:
			    trickString += (isSki ? "Natural" : "Frontside");
                break;
            case Skater.TrickType.BoardSlideFront:
			    trickString += (isSki ? "Unnatural" : "Backside");
                break;
            case Skater.TrickType.Grind50Frontside:
            case Skater.TrickType.Grind50Backside:
            case Skater.TrickType.Grind50FrontsideReversed:
            case Skater.TrickType.Grind50BacksideReversed:
                trickString += "50/50";
                break;
        }
		
		// Score grows with the square root of the time on the rail. For example, 4 seconds gives
		// 1250 times 2, which is 2500, before GameManager adjusts it.
		float score = 1250f * Mathf.Sqrt(duration);
		
	    float finalScore = GameManager.instance.AddScore(score, GoalTrickLimitation.RailsOnly);

        string pointsString = "+" + finalScore.ToString("N0");
        DisplayTrickString(trickString, String.Empty, pointsString);
    }

    public void Revert(bool isSwitch)
    {
        string trickString = isSwitch ? "Switch 180 Hop" : "180 Hop";
        DisplayTrickString(trickString, String.Empty, String.Empty);
    }

    /// <summary>
    /// spins is counted in half turns and shown as spins times 180 degrees. A landing with no
    /// spins, flips or collected tricks scores and shows nothing, but it still clears the collected
    /// tricks and the nail target.
    /// </summary>
    public void JumpLanded(bool isSwitch, float spins, int flips, bool forwardFlip)
    {
        GeneratedPlugin.DebugLogWarning("jump landed => isSwitch: " + isSwitch + ", spins: " + (spins * 180f).ToString() + ", flips: " + (forwardFlip ? flips : -flips) + ", tricksPerformed: " + tricksPerformed.Count);
        inputState = TrickInputState.Disabled;

        AnalyticsManager.LevelAndSessionCounter("JumpLanded");
        if (spins > 0f && flips > 0f)
            AnalyticsManager.LevelAndSessionCounter("Off-Axis Spins/Flips");
        else if (spins > 0f)
            AnalyticsManager.LevelAndSessionCounter("Spins");
        else if (flips > 0f)
            AnalyticsManager.LevelAndSessionCounter("Flips");
        
        if (spins > 0f || flips > 0f || tricksPerformed.Count > 0)
        {
            string trickString = String.Empty;

            // The Switch prefix appears when switch riding by a non-goofy character, or regular
            // riding by a goofy snowboarder.
            if ((isSwitch && !GameManager.activeCharacter.isGoofy) || (!isSwitch && GameManager.activeCharacter.type == EquipmentType.Snowboard && GameManager.activeCharacter.isGoofy)) // skis are always regular
                trickString += "Switch ";

            // Any jump with both flips and spins is named as a cork in either flip direction. For
            // example, two forward flips with four half spins read "Double Cork 720".
            bool standardFlipJump = flips > 0 && spins > 0f;
            bool standardCork = standardFlipJump && forwardFlip;
            bool nonstandardCork = standardFlipJump && !forwardFlip;

            if (isSwitch && standardCork && flips == 3 && spins == 7f && GameManager.activeCharacter.IsSammyCarlson())
            {
				ChallengeManager.instance.SetScore(456030233, 1);
            }
			
            if (flips > 0)
            {
                switch (flips)
                {
                    case 1:
                        if (!standardFlipJump)
                            trickString += (forwardFlip ? "Front Flip " : "Back Flip ");
                        break;
                    case 2:
					    trickString += "Double ";
                        if (!standardFlipJump)
						    trickString += "Flip ";
                        break;
                    case 3:
					    trickString += "Triple ";
                        if (!standardFlipJump)
						    trickString += "Flip ";
                        break;
                    default:
					    trickString += "Multi ";
                        if (!standardFlipJump)
						    trickString += "Flip ";
                        break;
                }
			}
			
			if(nonstandardCork || standardCork)
				trickString += "Cork ";
				
            if (spins > 0f)
                trickString += (spins * 180f).ToString("N0") + " ";

            string trickSubstring = String.Empty;

            float score = 0f;
            float mult = 1f;

            // Worked case: switch with 2 half spins and 1 flip gives multiplier 1 + 0.025 + 0.075
            // + 0.15, which is 1.25, and base score 250 + 250 + 500, which is 1000.
            if (isSwitch) { mult += 0.025f; score += 250f; }

            mult += (spins / 2f) * 0.075f;
            mult += flips * 0.15f;
            score += (spins / 2f) * 250f;
            score += flips * 500f;

            for (int i = 0; i < tricksPerformed.Count; i++)
            {
                // Each trick's points are scaled by the jump multiplier and by its held time times
                // 0.3, clamped to between 1 and 2. For example, 200 points held 5 seconds at 1.25
                // gives 1.25 × 200 × 1.5, which is 375.
                float points = mult * tricksPerformed[i].points * Mathf.Clamp(trickDurations[i] * 0.3f, 1f, 2f);
                score += points;

                if (i == 0)
                    trickSubstring += tricksPerformed[i].header;
                else
                    trickSubstring += " + " + tricksPerformed[i].header;

                if (activeNailTheTrickJump != null)
                {
                    // Each performed trick that matches the required input adds 1000 raw points.
                    // The popup shows that bonus times the game multiplier.
                    if (activeNailTheTrickJump.requiredInput == tricksPerformed[i].input)
                    {
                        AnalyticsManager.LevelAndSessionEvent("NailTheTrick", "Success");
                        GameSounds.PlayClip(GameSounds.instance.trickNailed);
                        score += 1000f;
                        GateHit(GateType.Invalid, "+" + (1000f * GameManager.instance.Multiplier).ToString("N0") + " pts.");
                        GoalEntry.TrickNailed();
                    }
                    else
                        AnalyticsManager.LevelAndSessionEvent("NailTheTrick", "Failed");
                }
            }

            float finalScore = GameManager.instance.AddScore(score, GoalTrickLimitation.JumpsOnly);
            GameManager.instance.totalTricks += tricksPerformed.Count;
            string pointsString = "+" + finalScore.ToString("N0");
            DisplayTrickString(trickString, trickSubstring, pointsString);
        }

        activeNailTheTrickJump = null;
        ClearTricks();
    }

    /// <summary>
    /// Fills all four labels and shows them for 4 seconds. The points string goes to both
    /// trickText3 and its outline copy.
    /// </summary>
    void DisplayTrickString(string trickString, string trickSubstring, string pointsString)
    {
        trickText.SetText(trickString);
        trickText2.SetText(trickSubstring);
        trickText3.SetText(pointsString);
        trickText3OL.SetText(pointsString);
        Util.SetActive(trickText.gameObject, true);
        Util.SetActive(trickText2.gameObject, true);
        Util.SetActive(trickText3.gameObject, true);
        Util.SetActive(trickText3OL.gameObject, true);
        trickStringTimer = 4f;
    }

    /// <summary>
    /// Moves the character's active trick into the pending list with its held time, to be scored at
    /// the next landing or discarded by a bail.
    /// </summary>
    public void TrickComplete(float trickHeldTime, bool reactivateTrickInput)
    {
        if (GameManager.activeCharacter.activeTrick != null)
        {
            GeneratedPlugin.DebugLogWarning("TrickComplete: " + GameManager.activeCharacter.activeTrick.header + " (" + trickHeldTime.ToString() + "s)");
            tricksPerformed.Add(GameManager.activeCharacter.activeTrick);
            trickDurations.Add(trickHeldTime);
            GameManager.activeCharacter.activeTrick = null;
        }
    }

    void ResetTrickButtons()
    {
        // Index 0 holds the start knob, so it goes back to the start prefab's pool, and every
        // other knob to the normal pool.
        for (int i = 0; i < lineKnobs.Count; i++)
        {
            if (i == 0)
                Pool.Destroy(lineKnobs[i], lineKnobStartPrefab);
            else
                Pool.Destroy(lineKnobs[i], lineKnobPrefab);
        }
        lineKnobs.Clear();
        for (int i = 0; i < lineRenderers.Count; i++)
            Pool.Destroy(lineRenderers[i].gameObject, lineRendererPrefab);
        lineRenderers.Clear();
        for (int i = 0; i < trickData.Count; i++)
            trickData[i].Reset();
        inputData.Clear();
    }

    /// <summary>
    /// Fills colliders from a raycast at the cursor when the mouse qualifies. With no hits, keys
    /// 1–4 or the matching controller buttons each inject one button's collider. The first key
    /// found in that order wins, and usingController is set.
    /// </summary>
    void GetHudColliders(Vector3 mouseScreenPos, bool isInitialClick)
    {
        colliders.Clear();
        if ((isInitialClick && InputEx.GetMouseButtonDown(0)) || (!isInitialClick && Input.GetMouseButton(0)))
        {
            // This ray runs from the cursor's world position along +Z and collects every trick
            // button collider it hits within 1000 units.
            RaycastHit[] hits = Physics.RaycastAll(mouseScreenPos, Vector3.forward, 1000f, 1 << trickCollisionLayer);

            for (int i = 0; i < hits.Length; i++)
                colliders.Add(hits[i].collider);
        }
        if (colliders.Count == 0)
        {
            if (Input.GetKey(KeyCode.Alpha1) || GreenThrottle.GetKey(2, 1))
            {
                colliders.Add(trickCollision[0].collider);
                usingController = true;
            }
            else if (Input.GetKey(KeyCode.Alpha2) || GreenThrottle.GetKey(3, 1))
            {
                colliders.Add(trickCollision[1].collider);
                usingController = true;
            }
            else if (Input.GetKey(KeyCode.Alpha3) || GreenThrottle.GetKey(1, 1))
            {
                colliders.Add(trickCollision[2].collider);
                usingController = true;
            }
            else if (Input.GetKey(KeyCode.Alpha4) || GreenThrottle.GetKey(0, 1))
            {
                colliders.Add(trickCollision[3].collider);
                usingController = true;
            }
        }
    }

    /// <summary>
    /// Enabling resets the whole HUD and applies the resulting Disabled state at once. Disabling
    /// only shuts trick input down.
    /// </summary>
    public override void OnScreenEnabled(bool on)
    {
        if (on)
        {
            Reset();
            UpdateNextGoal();
            Analytics.Screen("HUD");
            inputState = nextInputState;
        }
        else
            DeactivateTrickInput();
    }

    /// <summary>
    /// Sets the buttons and background collision on or off together, and always requests Idle.
    /// </summary>
    void ToggleTrickButtons(bool on)
    {
        nextInputState = TrickInputState.Idle;
        trickBGCollision.SetActiveRecursively(on);
        for (int i = 0; i < trickData.Count; i++)
            trickData[i].SetState(on ? TrickButtonState.Inactive : TrickButtonState.Disabled);
    }

    /// <summary>
    /// Forces the speed text to 0 and shuts down trick input before hiding every popup, label and
    /// panel.
    /// </summary>
    public void Reset()
    {
        SetSpeed(0f, true);
        DeactivateTrickInput();
        Util.SetActive(trickText.gameObject, false);
        Util.SetActive(trickText2.gameObject, false);
        Util.SetActive(trickText3.gameObject, false);
        Util.SetActive(trickText3OL.gameObject, false);
        Util.SetActive(scoreGateScreen, false);
        Util.SetActive(goalCompleteScreen, false);
        Util.SetActive(nextGoalScreen, false);
        Util.SetActive(cashGateScreen, false);
        Util.SetActive(trickNailedScreen, false);
        Util.SetActive(multiplierGateScreen, false);
        Util.SetActive(quickComboScreen, false);
        Util.SetActive(comboTimerScreen, false);
        Util.SetActive(tutorialScreen, false);
        Util.SetActive(facebookArrow.gameObject, false);
        Util.SetActive(facebookFrame.gameObject, false);
    }

    public void Pause()
    {
        TogglePause(true);
    }

    public void UnPause()
    {
        TogglePause(false);
    }

    void TogglePause(bool pause)
    {
    }

    /// <summary>
    /// Pausing is ignored when no skater exists or the skater is bailing.
    /// </summary>
    void OnBtnPauseClicked(MUIElement elem)
    {
        if (GameManager.skater != null && GameManager.skater.lState != Skater.Loco.Bailing)
        {
            GameManager.instance.PauseGame();
        }
    }
}
