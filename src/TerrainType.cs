/*
 * Names four terrain kinds, with Default first at value zero.
 */
using UnityEngine;

public enum TerrainType { Default, Rock, Powder, FuckYou };
