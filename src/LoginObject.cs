/*
 * Base for one login step: subclasses supply a priority and a LoginCoroutine that sets
 * loginInitialized on success or failed on failure, which LoginMasterObject polls. The coroutine
 * is started by name so Kill can stop it.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public abstract class LoginObject : Saveable {

	internal bool loginInitialized = false;
	internal bool failed = false;
	
	public abstract int GetPriority();

	/// <summary>
	/// Gives ascending order with lower priority first; equal priorities return 0, so List.Sort may
	/// place ties either way.
	/// </summary>
	public static int SortByPriority(LoginObject a, LoginObject b) 
	{
		if (a.GetPriority() > b.GetPriority())
		{
			return 1;
		}
		else if (a.GetPriority() < b.GetPriority())
		{
			return -1;
		}
		else
		{
			return 0;
		}
	}
	
	protected abstract IEnumerator LoginCoroutine();

	public virtual bool worksInEditor()
	{
		return false;
	}
	
	public virtual void ResetLogin()
	{
	}
	
	public void LoginInit()
	{
		loginInitialized = false;
		failed = false;
		
		GeneratedPlugin.DebugLog("LoginInit "+this.GetType());
		
		StartCoroutine("LoginCoroutine");
	}
	
	public virtual void Kill()
	{
		StopCoroutine("LoginCoroutine");
	}
	
	public virtual void OnApplicationPause(bool paused)
	{
		if(paused)
		{
			Kill();
		}
	}
}
