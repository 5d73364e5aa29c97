/*
 * Plays legacy Animation clips on objectToAnimate, looking them up by name in a dictionary built
 * in Awake. LocoTimer counts down a clip's remaining time by dT, which nothing here assigns, so
 * subclasses must set it each frame. The Then* methods chain steps: each call counts itself in
 * numLocoAnims, and only the call whose position equals LocoCounter plays. When its clip finishes,
 * LocoCounter advances to the next step, so numLocoAnims must be reset before each frame's chain.
 * The loop helpers set actor.iLocoLooped whenever a loop cycle ends.
 */
using UnityEngine;
using System.Collections.Generic;

#pragma warning disable 0414 //turn off warnings for assigned but never used

public class AnimBase : MonoBehaviour {
	/// <summary>
	/// Maps clip names to states. A name missing from the dictionary makes the indexer throw
	/// KeyNotFoundException.
	/// </summary>
	internal Dictionary<string, AnimationState> animStateLookup = new Dictionary<string, AnimationState>();
	
	public GameObject objectToAnimate;
	
	/// <summary>
	/// Seconds left in the current clip, computed as length / speed; a 2 s clip at speed 2 gives 1
	/// s.
	/// </summary>
	protected float LocoTimer;
	protected int numLocoAnims;
	protected int LocoCounter;
	
	private ActorBase actor;
	
	protected float dT = 0.0f;
	
	protected bool bStopped;
	
	/// <summary>
	/// objectToAnimate must be assigned before Awake and must carry an Animation component, or the
	/// lookup loop fails.
	/// </summary>
	public virtual void Awake(){
		
		actor = (ActorBase)GetComponent(typeof(ActorBase));
        if (actor == null)
        {
            GeneratedPlugin.DebugLog("Anim Base could not find Actor on Game Object");
        }
		
		foreach(AnimationState anim in this.objectToAnimate.animation)
		{
			animStateLookup[anim.name] = anim;
		}
	}

	public virtual void Start(){
	}
	
	protected void LoopAnim(string animName)
	{
		const float DEFAULT_TRANS = 0.25f;
		const float DEFAULT_SPEED = 1.0f;
		
		LoopAnim(animName, DEFAULT_TRANS, DEFAULT_SPEED);
	}
	
	/// <summary>
	/// The first call starts the clip, instantly if trans is 0, otherwise by crossfading over trans
	/// seconds. Later calls count down, and each finished cycle sets iLocoLooped and rearms the
	/// timer. A 1.5 s clip at speed 0.5 loops every 3 s.
	/// </summary>
	protected void LoopAnim(string animName, float trans, float speed)
	{
		float sMod = 1f;
		
		this.animStateLookup[animName].speed = speed * sMod;
		
		if(!objectToAnimate.animation.IsPlaying(animName))
		{
			this.LocoTimer = this.animStateLookup[animName].length / speed;
			
			if( trans == 0.0f)
			{ 
				objectToAnimate.animation.Play(animName);
			}
			else
			{  
				objectToAnimate.animation.CrossFade(animName, trans);
			}
		}
		else
		{
			LocoTimer -= dT;
			
			if(this.LocoTimer < 0.0f)
			{
				actor.iLocoLooped = true;
				this.LocoTimer = this.animStateLookup[animName].length / speed;
			}
		}
	}

	/// <summary>
	/// Same as LoopAnim, except that starting stops or fades out every other clip, and each running
	/// frame is logged.
	/// </summary>
	protected void LoopAnimStopAll(string animName, float trans, float speed)
	{
		float sMod = 1f;
		
		this.animStateLookup[animName].speed = speed * sMod;
		
		if(!objectToAnimate.animation.IsPlaying(animName))
		{
			this.LocoTimer = this.animStateLookup[animName].length / speed;
			
			if( trans == 0.0f)
			{ 
				objectToAnimate.animation.Play(animName, PlayMode.StopAll);
			}
			else
			{  
				objectToAnimate.animation.CrossFade(animName, trans, PlayMode.StopAll);
			}
		}
		else
		{
			LocoTimer -= dT;
			GeneratedPlugin.DebugLog("Loop Anim called");
			if(this.LocoTimer < 0.0f)
			{
				actor.iLocoLooped = true;
				GeneratedPlugin.DebugLog("Loop Anim looped");
				this.LocoTimer = this.animStateLookup[animName].length / speed;
			}
		}
	}

	protected void DebugLoopAnim(string animName)
	{
		const float DEFAULT_TRANS = 0.25f;
		const float DEFAULT_SPEED = 1.0f;
		
		DebugLoopAnim(animName, DEFAULT_TRANS, DEFAULT_SPEED);
	}
	
	/// <summary>
	/// LoopAnim with a log line for each start and each update.
	/// </summary>
	protected void DebugLoopAnim(string animName, float trans, float speed)
	{
		float sMod = 1f;

		this.animStateLookup[animName].speed = speed * sMod;
		if (objectToAnimate.animation.IsPlaying(animName) == false) {
			this.LocoTimer = this.animStateLookup[animName].length / speed;
			if(trans == 0.0f)
			{ 
				objectToAnimate.animation.Play(animName);
				GeneratedPlugin.DebugLog("play "+animName);
			}
			else
			{  
				objectToAnimate.animation.CrossFade(animName, trans);
				GeneratedPlugin.DebugLog("crossfade "+animName);
			}
		}
		else {
			GeneratedPlugin.DebugLog("update "+animName);
			LocoTimer -= dT;
			if (this.LocoTimer < 0.0f) {
				actor.iLocoLooped = true;
				this.LocoTimer = this.animStateLookup[animName].length / speed;
			}
		}
	}
	
	protected bool PlaySingleLoco(string animName)
	{
		const float DEFAULT_TRANS = 0.25f;
		const float DEFAULT_SPEED = 1.0f;
		
		return PlaySingleLoco(animName, DEFAULT_TRANS, DEFAULT_SPEED);
	}
	
	protected bool PlaySingleLoco(string animName, float trans)
	{
		const float DEFAULT_SPEED = 1.0f;
		
		return PlaySingleLoco(animName, trans, DEFAULT_SPEED);
	}

	protected bool PlaySingleLocoThenLooped(string animName, float trans, float speed)
	{
		return PlaySingleLocoThenLooped(animName, trans, speed, 0.0f);
	}

	/// <summary>
	/// Like PlaySingleLoco, but when the clip finishes it also sets actor.iLocoLooped.
	/// </summary>
	protected bool PlaySingleLocoThenLooped(string animName, float trans, float speed, float offset)
	{
		if (PlaySingleLoco(animName, trans, speed, offset)) {
			actor.iLocoLooped = true;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Freezes a clip at the fraction bound of its length. For a 2 s clip with bound 0.5, speed
	/// drops to 0 once time reaches 1.0 minus one frame's deltaTime, and time is clamped to 1.0 if
	/// it passed it. Before that point, speed is 1.
	/// </summary>
	protected void BoundPlayingAnim(string animName, float bound)
	{
		if (!animStateLookup.ContainsKey(animName) || animStateLookup[animName] == null) {
			GeneratedPlugin.DebugLogError("missing anim on "+objectToAnimate.name+" "+animName);
		}
		if (animStateLookup[animName].time >= bound*animStateLookup[animName].length - Time.deltaTime) {
			if (animStateLookup[animName].time >= bound*animStateLookup[animName].length) {
				animStateLookup[animName].time = bound*animStateLookup[animName].length;
			}
			animStateLookup[animName].speed = 0.0f;
		}
		else {
			animStateLookup[animName].speed = 1.0f;
		}
	}
	protected bool PlaySingleLoco(string animName, float trans, float speed)
	{
		return PlaySingleLoco(animName, trans, speed, 0.0f);
	}
	
	/// <summary>
	/// Returns true once the clip's timer runs out, and sets bStopped so the clip is not restarted
	/// after it stops playing. The start timer is (length - offset) / speed: length 2, offset 0.5
	/// and speed 1.5 give 1.0 s.
	/// </summary>
	protected bool PlaySingleLoco(string animName, float trans, float speed, float offset)
	{
		if (!animStateLookup.ContainsKey(animName) || animStateLookup[animName] == null) {
			GeneratedPlugin.DebugLogError("missing anim on "+objectToAnimate.name+" "+animName);
		}
		
		float sMod = 1f;
		
		this.animStateLookup[animName].speed = speed * sMod;
		
		if(objectToAnimate.animation.IsPlaying(animName))
		{
			animStateLookup[animName].speed = speed;
			LocoTimer -= dT;
			
			if(LocoTimer < 0.0f)
			{
				bStopped = true;
				return true;
			}
		}
		else if(!bStopped)
		{
			this.LocoTimer = this.animStateLookup[animName].length / speed - offset/speed;
			// The starting frame already counts against the timer.
			this.LocoTimer -= dT;
			
			if( trans == 0.0f)
			{ 
				objectToAnimate.animation.Play(animName);
			}
			else
			{  
				objectToAnimate.animation.CrossFade(animName, trans);
			}
			if (offset > 0.0f) {
				this.animStateLookup[animName].time = offset;
			}
			this.animStateLookup[animName].speed = speed;
		}
		return false;
	}

	/// <summary>
	/// PlaySingleLoco, but starting the clip stops or fades out all others.
	/// </summary>
	protected bool PlaySingleLocoStopAll(string animName, float trans, float speed, float offset)
	{
		if (!animStateLookup.ContainsKey(animName) || animStateLookup[animName] == null) {
			GeneratedPlugin.DebugLogError("missing anim on "+objectToAnimate.name+" "+animName);
		}
		
		float sMod = 1f;
		
		this.animStateLookup[animName].speed = speed * sMod;
		
		if(objectToAnimate.animation.IsPlaying(animName))
		{
			animStateLookup[animName].speed = speed;
			LocoTimer -= dT;
			
			if(LocoTimer < 0.0f)
			{
				bStopped = true;
				return true;
			}
		}
		else if(!bStopped)
		{
			this.LocoTimer = this.animStateLookup[animName].length / speed - offset/speed;
			this.LocoTimer -= dT;
			
			if( trans == 0.0f)
			{ 
				objectToAnimate.animation.Play(animName, PlayMode.StopAll);
			}
			else
			{  
				objectToAnimate.animation.CrossFade(animName, trans, PlayMode.StopAll);
			}
			if (offset > 0.0f) {
				this.animStateLookup[animName].time = offset;
			}
			this.animStateLookup[animName].speed = speed;
		}
		return false;
	}
	
	protected bool ThenPlayLoco(string animName)
	{
		const float DEFAULT_TRANS = 0.25f;
		const float DEFAULT_SPEED = 1.0f;
		
		return ThenPlayLoco(animName, DEFAULT_TRANS, DEFAULT_SPEED);
	}
	
	/// <summary>
	/// With numLocoAnims at 0 and LocoCounter at 2, the first call in a chain counts 1 and returns
	/// false, and the second counts 2 and plays. When that clip finishes, LocoCounter becomes 3, so
	/// the third step runs on the next frame.
	/// </summary>
	protected bool ThenPlayLoco(string animName, float trans, float speed)
	{
		numLocoAnims++;

		if(LocoCounter == numLocoAnims)
		{
			// Clears the bStopped flag the previous step's PlaySingleLoco left set, so this step's
			// clip can start.
			bStopped = false;

			if(PlaySingleLoco(animName, trans, speed))
			{
				LocoCounter++;
				return true;
			}
		}
		return false;
	}

	protected bool ThenPlayLocoStopAll(string animName, float trans, float speed)
	{
		numLocoAnims++;
		
		if(LocoCounter == numLocoAnims)
		{
			bStopped = false;
			
			if(PlaySingleLocoStopAll(animName, trans, speed, 0.0f))
			{
				LocoCounter++;
				return true;
			}
		}
		return false;
	}
	
	protected bool ThenPlayLoco(string animName, float trans, float speed, float offset)
	{
		numLocoAnims++;

		if(LocoCounter == numLocoAnims)
		{
			bStopped = false;

			if(PlaySingleLoco(animName, trans, speed, offset))
			{
				LocoCounter++;
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Never advances LocoCounter, so a looping step ends the chain and returns true every frame it
	/// is current.
	/// </summary>
	protected bool ThenPlayLocoLoop(string animName, float trans, float speed)
	{
		numLocoAnims++;
		
		if(LocoCounter == numLocoAnims)
		{
			LoopAnim(animName, trans, speed);
			return true;
		}
		return false;
	}

	protected bool ThenPlayLocoLoopStopAll(string animName, float trans, float speed)
	{
		numLocoAnims++;
		
		if(LocoCounter == numLocoAnims)
		{
			LoopAnimStopAll(animName, trans, speed);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Stops the clip once less than one frame's dT remains. With dT 0.02 and LocoTimer 0.03, one
	/// call leaves 0.01, and the clip stops.
	/// </summary>
	protected void FinishLoco(string animName)
	{
		LocoTimer -= dT;
		
		if(LocoTimer < dT)	
		{
			objectToAnimate.animation.Stop(animName);
		}
	}
}
