/*
 * Turns a trigger volume into a jump box that hands itself to whichever of up to two skaters
 * passes through. Entering lowers the skater's ground snapping and registers the box with the
 * skater's jumping component and the HUD. Leaving starts a combo event, flags a launch and raises
 * snapping again. A static registry of every jump, rebuilt by Reset, lets "nail the trick" jumps
 * each draw a required input from a shared pool filled from the ski or snowboard trick tables.
 * Reset needs the JSON data loaded and an active character set, because it reads both.
 */
using System.Collections.Generic;
using UnityEngine;

public class Jump : MonoBehaviour
{
    /// <summary>
    /// Keys into JsonManager.JsonData; each table is cast to its data type and only its entries are
    /// kept.
    /// </summary>
    private const string SNOWBOARD_TRICK_DATA = "assets/json/remotesync/menudata/data_snowboard_tricks.json.txt.asset";
    private const string SKI_TRICK_DATA = "assets/json/remotesync/menudata/data_ski_tricks.json.txt.asset";

    public Collider landingZone;
    public bool isNailTheTrickJump = false;
    public Transform nailTheTrickParent;

    /// <summary>
    /// Stays None on ordinary jumps; ActivateNailTheTrick overwrites it on each activation pass.
    /// </summary>
    internal TrickInput requiredInput = TrickInput.None;
    internal float minSpeed = 30f;
    internal float maxSpeed = 40f;

    /// <summary>
    /// Rebuilt by Reset from every Jump in the loaded scenes, and walked in that order by
    /// ActivateNailTheTricks.
    /// </summary>
    public static List<Jump> jumps = new List<Jump>();

    /// <summary>
    /// Draws remove from this pool, so jumps in one pass get distinct inputs; it is refilled only
    /// once it is empty.
    /// </summary>
    static List<TrickInput> validInputs = new List<TrickInput>();
    static List<TrickInput> activeInputs = new List<TrickInput>();
    /// <summary>
    /// Cached across Reset calls and loaded only while either table is still null.
    /// </summary>
    static TrickEntry[] skiTrickEntries = null;
    static TrickEntry[] snowboardTrickEntries = null;

    public static void Reset()
    {
        jumps.Clear();
        jumps.AddRange((Jump[])FindObjectsOfType(typeof(Jump)));

        validInputs.Clear();
        activeInputs.Clear();

        if (skiTrickEntries == null || snowboardTrickEntries == null)
        {
            TrickSnowboardData jSnowboardData = JsonManager.JsonData[SNOWBOARD_TRICK_DATA] as TrickSnowboardData;
            snowboardTrickEntries = jSnowboardData.entries;

            TrickSkiData jSkiData = JsonManager.JsonData[SKI_TRICK_DATA] as TrickSkiData;
            skiTrickEntries = jSkiData.entries;
        }

        // Must come after the table load, since filling the input pool reads the entries.
        ActivateNailTheTricks();
    }

    void Start()
    {
        if (landingZone == null)
        {
            GeneratedPlugin.DebugLogError(name + " has a null Landing Zone.");
        }

        // Hides the input icon until ActivateNailTheTrick assigns an input and turns it back on.
        if (isNailTheTrickJump && nailTheTrickParent != null)
        {
            Util.DoReplacements(nailTheTrickParent, "icon_toggle", false);
        }
    }

    void OnTriggerEnter(Collider coll)
    {
        // Colliders whose root is neither skater are ignored; player two is checked only when one
        // exists.
        if (coll.transform.root != GameManager.skater.transform)
        {
            if (GameManager.skaterP2 == null || coll.transform.root != GameManager.skaterP2.transform)
            {
                return;
            }
        }

        // Defaults to player one and switches only when the root matches player two.
        Skater skater = GameManager.skater;
        if (GameManager.skaterP2 != null && coll.transform.root == GameManager.skaterP2.transform)
        {
            skater = GameManager.skaterP2;
        }

        if (landingZone != null)
        {
            // Snapping is 5 while inside the box and is set to 11 on exit.
            skater.board.magicFactorOfGroundSnapping = 5f;
            skater.jumping.jumpBox = this;

            // do tut stuff
            if (!skater.IsGrinding(skater.lState))
            {
                TutorialManager.ActivateStage(TutorialStage.Spinning);
            }

            // Set for any jump with a landing zone, not only nail-the-trick jumps.
            GUIHudScreen.instance.activeNailTheTrickJump = this;
        }
        else
        {
            GeneratedPlugin.DebugLogError("ALEX!!! PLUG IN THE LANDING BOX");
        }
    }

    void OnTriggerExit(Collider coll)
    {
        if (coll.transform.root != GameManager.skater.transform)
        {
            if (GameManager.skaterP2 == null || coll.transform.root != GameManager.skaterP2.transform)
            {
                return;
            }
        }

        Skater skater = GameManager.skater;
        if (GameManager.skaterP2 != null && coll.transform.root == GameManager.skaterP2.transform)
        {
            skater = GameManager.skaterP2;
        }

        if (landingZone != null)
        {
            // A skater who leaves without being airborne only gets a log; the combo and launch
            // below still happen.
            if (!skater.AirState())
            {
                GeneratedPlugin.DebugLog("pass through jump box without jumping");
            }

            GameManager.instance.StartComboEvent();

            skater.jumping.jumpLaunch = true;
            skater.board.magicFactorOfGroundSnapping = 11f;
        }
    }

    void OnTriggerStay(Collider coll)
    {

    }

    #region Nail The Trick
    public static void ActivateNailTheTricks()
    {
        // Cleared before every flagged jump is reassigned, so it holds only this pass's inputs.
        activeInputs.Clear();
        for (int i = 0; i < jumps.Count; i++)
        {
            if (jumps[i].isNailTheTrickJump)
            {
                jumps[i].ActivateNailTheTrick();
            }
        }
    }

    public void ActivateNailTheTrick()
    {
        // wrong type of jump box...
        if (!isNailTheTrickJump || nailTheTrickParent == null)
        {
            return;
        }

        // fill valid input
        if (validInputs.Count == 0)
        {
            // Every single-button input (A to D) is offered with no ownership check; only
            // the ski or snowboard range below is filtered.
            for (int i = (int)TrickInput.A; i <= (int)TrickInput.D; i++)
            {
                validInputs.Add((TrickInput)i);
            }

            // Relies on the enum declaring the multi-button inputs from AB to ABCDA in one run.
            // Each value is checked against the first table entry with that input; a value with no
            // entry is never added. A character that is neither skis nor snowboard gets only A to
            // D.
            for (int i = (int)TrickInput.AB; i <= (int)TrickInput.ABCDA; i++)
            {
                if (GameManager.activeCharacter.type == EquipmentType.Skis)
                {
                    for (int j = 0; j < skiTrickEntries.Length; j++)
                    {
                        if ((int)skiTrickEntries[j].input == i)
                        {
                            // A trick qualifies when it needs no item (id zero or below), the
                            // rider owns at least one of that item, or the all-tricks debug flag
                            // is on outside a final build.
                            if (skiTrickEntries[j].requiredItem.id <= 0 || InventoryManager.instance.GetItemCount(skiTrickEntries[j].requiredItem.id) > 0 ||
                                GeneratedBuildData.instance.type != BuildMode.final && GameManager.instance.DEBUG_enableAllTricks)
                            {
                                validInputs.Add((TrickInput)i);
                            }

                            break;
                        }
                    }
                }
                else if (GameManager.activeCharacter.type == EquipmentType.Snowboard)
                {
                    for (int j = 0; j < snowboardTrickEntries.Length; j++)
                    {
                        if ((int)snowboardTrickEntries[j].input == i)
                        {
                            if (snowboardTrickEntries[j].requiredItem.id <= 0 || InventoryManager.instance.GetItemCount(snowboardTrickEntries[j].requiredItem.id) > 0 ||
                                GeneratedBuildData.instance.type != BuildMode.final && GameManager.instance.DEBUG_enableAllTricks)
                            {
                                validInputs.Add((TrickInput)i);
                            }

                            break;
                        }
                    }
                }
            }
        }

        // The integer Random.Range excludes its upper bound, so with 6 inputs the index is 0 to 5.
        requiredInput = validInputs[UnityEngine.Random.Range(0, validInputs.Count)];
        if (requiredInput != TrickInput.None)
        {
            // Taking the input out of the pool keeps later jumps in the same pass from drawing it.
            validInputs.Remove(requiredInput);
            activeInputs.Add(requiredInput);
        }

        if (nailTheTrickParent != null)
        {
            Util.DoReplacements(nailTheTrickParent, "icon_toggle", true);
            // Icon names are built from the enum name, e.g. A gives "InputGrid_A", so
            // renaming a TrickInput member breaks its icon lookup.
            Util.DoReplacements(nailTheTrickParent, "icon", "InputGrid_" + requiredInput.ToString());
        }
    }
    #endregion
}
