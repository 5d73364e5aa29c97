/*
 * Tutorial stages; Invalid is -1, so NUM_STAGES equals four real stages.
 */
using UnityEngine;

public enum TutorialStage { Invalid = -1, Carving, Spinning, Tricks, Revert, NUM_STAGES };
