/*
 * Review prompt settings: a launch count, localized title and message pairs, and hours between
 * prompts, defaulting to 48.
 */
using System;
using UnityEngine;

[Serializable]
public class ReviewSettingsData
{
	public int launchCount = 0;
	
	[RequireType(typeof(LocalizedStringEntry))]
	public ManagedEntryRef title;
	
	[RequireType(typeof(LocalizedStringEntry))]
	public ManagedEntryRef message;
	
	[RequireType(typeof(LocalizedStringEntry))]
	public ManagedEntryRef immediateTitle;
	
	[RequireType(typeof(LocalizedStringEntry))]
	public ManagedEntryRef immediateMessage;

	public int hoursBetweenPrompts = 48;
}
