/*
 * Drives a LineEffect's shape, colours, jagged offsets, tracer lengths and sound settings from an
 * effect intensity. Each setting is interpolated between a min_ field and a max_ field after the
 * input is squared and clamped to 0 through 1. Start caches the LineEffect and warns if it is
 * missing; in the editor it is looked up on the first UpdateScale call. Fixed points are only
 * written when the two point lists agree in size.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("FX/FXScaler - Line Effect")]
public class FXScaler_LineEffect : FXScaler_Base
{
	private void Start()
	{
		this.le = base.GetComponent<LineEffect>();
		if (this.le == null)
		{
			GeneratedPlugin.DebugLogWarning("FXScaler_LineEffect found on object " + base.name + " with no LineEffect component!");
		}
	}

	public override void UpdateScale(float pct)
	{
		// Outside play mode Start may not have run, so the component is fetched here.
		if (!Application.isPlaying && this.le == null)
		{
			this.le = base.GetComponent<LineEffect>();
		}
		if (this.le == null)
		{
			return;
		}
		pct = Mathf.Clamp(pct * pct, 0f, 1f);
		// Fixed points are left untouched unless both lists exist, have equal counts and hold at
		// least one point.
		if (this.min_fixedPoints != null && this.max_fixedPoints != null)
		{
			if (this.min_fixedPoints.Count == this.max_fixedPoints.Count)
			{
				if (this.max_fixedPoints.Count > 0)
				{
					for (int i = 0; i < this.max_fixedPoints.Count; i++)
					{
						// Writes into the LineEffect's own list by index, so that list needs at
						// least as many entries as max_fixedPoints.
						this.le.fixedPoints[i] = Vector3.Lerp(this.min_fixedPoints[i], this.max_fixedPoints[i], pct);
					}
				}
			}
		}
		this.le.lineStartWidth = Mathf.Lerp(this.min_startWidth, this.max_startWidth, pct);
		this.le.lineEndWidth = Mathf.Lerp(this.min_endWidth, this.max_endWidth, pct);
		this.le.lineStartColor = Color.Lerp(this.min_startColor, this.max_startColor, pct);
		this.le.lineEndColor = Color.Lerp(this.min_endColor, this.max_endColor, pct);
		// The zig count is interpolated as a float and then rounded; with min 0, max 10 and an
		// input of 0.6, the curve gives 0.36, so 3.6 rounds to 4.
		this.le.numZigs = Mathf.RoundToInt(Mathf.Lerp(this.min_numZigs, this.max_numZigs, pct));
		this.le.minZigScale = Mathf.Lerp(this.min_minZigScale, this.max_minZigScale, pct);
		this.le.maxZigScale = Mathf.Lerp(this.min_maxZigScale, this.max_maxZigScale, pct);
		this.le.minZigAmp = Mathf.Lerp(this.min_minZigAmp, this.max_minZigAmp, pct);
		this.le.maxZigAmp = Mathf.Lerp(this.min_maxZigAmp, this.max_maxZigAmp, pct);
		this.le.minTracerLength = Mathf.Lerp(this.min_minTracerLength, this.max_minTracerLength, pct);
		this.le.maxTracerLength = Mathf.Lerp(this.min_maxTracerLength, this.max_maxTracerLength, pct);
		// The line's volume, pitch range and audible distance range scale on the same curve as its
		// visuals.
		this.le.lineVolume = Mathf.Lerp(this.min_volume, this.max_volume, pct);
		this.le.minPitch = Mathf.Lerp(this.min_minPitch, this.max_minPitch, pct);
		this.le.maxPitch = Mathf.Lerp(this.min_maxPitch, this.max_maxPitch, pct);
		this.le.minDistance = Mathf.Lerp(this.min_minDistance, this.max_minDistance, pct);
		this.le.maxDistance = Mathf.Lerp(this.min_maxDistance, this.max_maxDistance, pct);
	}

	/// <summary>
	/// The min_ fields hold the values used at intensity 0.
	/// </summary>
	public List<Vector3> min_fixedPoints = new List<Vector3>();

	public float min_startWidth = 1f;

	public float min_endWidth = 1f;

	public Color min_startColor = Color.white;

	public Color min_endColor = Color.white;

	public int min_numZigs;

	public float min_minZigScale;

	public float min_maxZigScale;

	public float min_minZigAmp;

	public float min_maxZigAmp;

	public float min_minTracerLength = 1f;

	public float min_maxTracerLength = 1f;

	public float min_volume = 1f;

	public float min_minPitch = 1f;

	public float min_maxPitch = 1f;

	public float min_minDistance = 5f;

	public float min_maxDistance = 50f;

	/// <summary>
	/// The max_ fields hold the values used at intensity 1.
	/// </summary>
	public List<Vector3> max_fixedPoints = new List<Vector3>();

	public float max_startWidth = 1f;

	public float max_endWidth = 1f;

	public Color max_startColor = Color.white;

	public Color max_endColor = Color.white;

	public int max_numZigs;

	public float max_minZigScale;

	public float max_maxZigScale;

	public float max_minZigAmp;

	public float max_maxZigAmp;

	public float max_minTracerLength = 1f;

	public float max_maxTracerLength = 1f;

	public float max_volume = 1f;

	public float max_minPitch = 1f;

	public float max_maxPitch = 1f;

	public float max_minDistance = 5f;

	public float max_maxDistance = 50f;

	private LineEffect le;
}
