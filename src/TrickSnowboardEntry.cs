/*
 * A snowboard trick entry that adds nothing to TrickEntry beyond its own type.
 */
using System;

[Serializable]
public class TrickSnowboardEntry : TrickEntry {
}
