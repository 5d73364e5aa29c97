/*
 * Marks a scene object with one surface tag and offers static checks on any GameObject. Each check
 * returns false for a null object or one without the component, then tests the tag against its own
 * set of names. The sets overlap: RailNoRide counts as both rail and no-ride, Curb as rail, and
 * NoRideOrRoll as no-ride.
 */
using UnityEngine;

public class TagComponent : MonoBehaviour {
    public enum TagNames
    {
        Rail,
        NoRide,
        RailNoRide,
        Curb,
        NoRideOrRoll,
        /// <summary>
        /// NumTagNames is a count used as a loop bound, not a real tag, so new tags must go before
        /// it.
        /// </summary>
        NumTagNames
    }
    public TagNames tagName;
    public static bool IsNoRideOrRoll(GameObject obj)
    {
        if (obj == null)
            return false;

        // GetComponent looks only on this object itself, not on its parents or children.
        TagComponent tagComp = obj.GetComponent<TagComponent>();
        if(tagComp == null)
            return false;

        if (tagComp.tagName == TagNames.NoRideOrRoll)
            return true;

        return false;
    }
    public static bool IsCurb(GameObject obj)
    {
        if (obj == null)
            return false;

        TagComponent tagComp = obj.GetComponent<TagComponent>();
        if (tagComp == null)
            return false;

        if (tagComp.tagName == TagNames.Curb)
            return true;

        return false;
    }
    public static bool IsRail(GameObject obj)
    {
        if (obj == null)
            return false;

        TagComponent tagComp = obj.GetComponent<TagComponent>();
        if (tagComp == null)
            return false;

        //if the object is a rail
        if(tagComp.tagName == TagNames.Rail)
            return true;
        //or the object is a railnoride
        if (tagComp.tagName == TagNames.RailNoRide)
            return true;
        //or the object is a curb
        if (tagComp.tagName == TagNames.Curb)
            return true;

        return false;
    }
    public static bool IsNoRide(GameObject obj)
    {
        if (obj == null)
            return false;

        TagComponent tagComp = obj.GetComponent<TagComponent>();
        if (tagComp == null)
            return false;

        //if the object is a NoRide
        if (tagComp.tagName == TagNames.NoRide)
            return true;
        //or the object is a RailNoRide
        if (tagComp.tagName == TagNames.RailNoRide)
            return true;
        //or the object is a NoRideOrRoll
        if (tagComp.tagName == TagNames.NoRideOrRoll)
            return true;

        return false;
    }
}
