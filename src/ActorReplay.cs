/*
 * Records a skater's motion, locomotion states and tricks as time-stamped samples, and plays a
 * recording back by reading those samples forward in time. The Record methods append to three
 * lists in replayData. The Render methods walk the same lists, each with its own cursor that only
 * moves forward. ConvertReplayData writes the recording into a byte layout, and LoadReplayData
 * reads the same fields back in the same order. Start picks the mode: when runningFromReplay is
 * set it does not create replayData, so a recording must already be loaded; otherwise it starts an
 * empty recording.
 */
using UnityEngine;
using System;
using System.IO;

class ActorReplay : MonoBehaviour {

	/// <summary>
	/// Read only in Start, so it must be set before Start runs to choose playback over recording.
	/// </summary>
	internal bool runningFromReplay = false;

	internal ActorReplayData replayData;
	internal Skater skater;

	/// <summary>
	/// Limits RecordTransform: a sample less than 1/samplesPerSecond seconds after the previous one
	/// is dropped. At 20, a sample 0.03 s after the last is skipped because 0.03 &lt; 0.05.
	/// </summary>
	public int samplesPerSecond = 20;
	public float y_offset = 2.0f;
	public Transform uiHudOppontentName;

	internal Transform replayerNameObject;
	public float x_offset = 0.0f;
	public float z_offset = 0.0f;

	/// <summary>
	/// Playback cursors, one per sample list. They index the last sample already passed, so each
	/// Render call resumes scanning from there instead of from the start.
	/// </summary>
	private int transformRenderIndex = 0;
	private int stateRenderIndex = 0;
	private int trickRenderIndex = 0;

	//BEGIN MONOBEHAVIOUR FUNCTIONS

	public void Awake () {
		this.skater = GetComponent<Skater>();
    }


	public void Start () {
		if (this.runningFromReplay) {
			// The replayed skater is moved by recorded samples, so input on its PlayerInput is
			// decreased.
			skater.GetComponent<PlayerInput>().DecreaseInputEnable();
		}
		else {
			this.replayData = new ActorReplayData();
			this.replayData.name = PlayerPrefs.GetString("ReplayLeaderboardName", "You");
		}

		// Resetting the cursors makes playback begin at the first sample of each list.
		this.stateRenderIndex = 0;
		this.transformRenderIndex = 0;
		this.trickRenderIndex = 0;
    }

	/// <summary>
	/// Sets p and every descendant, depth first, to the layer named "Default".
	/// </summary>
	private void AssignLayerToDefaultRecursive(Transform p) {
		p.gameObject.layer = LayerMask.NameToLayer("Default");
		foreach(Transform child in p) {
			AssignLayerToDefaultRecursive(child);
		}
	}

	//END MONOBEHAVIOUR FUNCTIONS
	public void RecordTransform(Vector3 pos, Quaternion rot, float turnCommit, bool f, float timestamp) {
		// With no recording, calls are ignored rather than throwing.
		if (this.replayData == null || this.replayData.transforms == null) {
			return;
		}

		if (this.replayData.transforms.Count > 0) {
			// Timestamps must not decrease, because playback only scans forward; an earlier
			// timestamp is logged and dropped.
			if (timestamp < this.replayData.transforms[this.replayData.transforms.Count-1].timestamp) {
				GeneratedPlugin.DebugLog("Replay Data recording backwards?!?");
				return;
			}

			if ((timestamp - this.replayData.transforms[this.replayData.transforms.Count-1].timestamp) < (1.0f/this.samplesPerSecond)) {
				return;  //not enough time has passed
			}
		}

		ReplayTransformData rtd = new ReplayTransformData(pos, rot, turnCommit, f, timestamp);
		this.replayData.transforms.Add(rtd);
	}

	/// <summary>
	/// Looks up the pose at a given time. It skips samples whose timestamp has already passed,
	/// advancing the cursor, then blends linearly between the previous sample and the first sample
	/// not yet reached. For samples at 1.00 and 1.05 and timestamp 1.02, the fraction is 0.02/0.05
	/// = 0.4, so pos lies 40% of the way from a to b, and vel is (b - a) / 0.05. Outside this
	/// blend, vel stays zero.
	/// </summary>
	public void RenderTransform(out Vector3 pos, out Quaternion rot, out Vector3 vel, out float turnCommit, out bool fakey, float timestamp) {
		vel = Vector3.zero;

		//no samples to play, keep the skater where it is
		if (replayData.transforms.Count == 0) {
			pos = this.skater.transform.position;
			rot = this.skater.transform.rotation;
			turnCommit = this.skater.riding.turnCommitment;
			fakey = this.skater.fakey;
			return;
		}

		//run out of replay
		if (transformRenderIndex >= replayData.transforms.Count) {
			GeneratedPlugin.DebugLog("Replay ran out of entries");
			pos = replayData.transforms[replayData.transforms.Count-1].position;
			rot = replayData.transforms[replayData.transforms.Count-1].rotation;
			turnCommit = replayData.transforms[replayData.transforms.Count-1].turnCommit;
			fakey = replayData.transforms[replayData.transforms.Count-1].fakey;
			return;
		}

		//to avoid crashes, but this should never really happen
		if (this.replayData == null || this.replayData.transforms == null) {
			GeneratedPlugin.DebugLog("missing replay data");
			pos = this.skater.transform.position;
			rot = this.skater.transform.rotation;
			turnCommit = this.skater.riding.turnCommitment;
			fakey = this.skater.fakey;
		}

		// Starts from the cursor sample. Inside the loop the cursor always equals i-1 when a
		// sample is tested, so a_* hold sample i-1 when the blend happens.
		Vector3 a_pos = replayData.transforms[transformRenderIndex].position;
		Quaternion a_rot = replayData.transforms[transformRenderIndex].rotation;
		float a_turnCommit = replayData.transforms[transformRenderIndex].turnCommit;
		fakey = replayData.transforms[transformRenderIndex].fakey;

		//loop through
		for (int i=transformRenderIndex+1; i<replayData.transforms.Count; i++) {

			//didn't get to this one yet
			if (timestamp > replayData.transforms[i].timestamp) {
				a_pos = replayData.transforms[i].position;
				a_rot = replayData.transforms[i].rotation;
				a_turnCommit = replayData.transforms[i].turnCommit;
				fakey = replayData.transforms[i].fakey;
				transformRenderIndex++;
			}
			//found the one we should be on (hopefully!)
			else {
				Vector3 b_pos = replayData.transforms[i].position;
				Quaternion b_rot = replayData.transforms[i].rotation;
				float b_turnCommit = replayData.transforms[i].turnCommit;
				fakey = replayData.transforms[i].fakey;
				// Samples closer than 1 ms snap straight to b, which avoids dividing by a
				// near-zero gap. Loaded data does not pass through the recording rate limit, so
				// such gaps can occur.
				float sampleDelta = replayData.transforms[i].timestamp - replayData.transforms[i-1].timestamp;
				if (sampleDelta < 0.001f) {
					pos = b_pos;
					rot = b_rot;
					turnCommit = b_turnCommit;
					GeneratedPlugin.DebugLog("two samples the same at " + timestamp.ToString("0.00"));
					return;
				}
				float deltaStamp = timestamp - replayData.transforms[i-1].timestamp;
				pos = Vector3.Lerp(a_pos, b_pos, deltaStamp/sampleDelta);
				rot = Quaternion.Lerp(a_rot, b_rot, deltaStamp/sampleDelta);
				// turnCommit uses the same fraction as position and rotation.
				turnCommit = a_turnCommit + (b_turnCommit - a_turnCommit) * deltaStamp / sampleDelta;

				vel = (b_pos - a_pos) / sampleDelta;

				return;
			}
		}

		//reached here only if ran out of samples
		pos = a_pos;
		rot = a_rot;
		turnCommit = a_turnCommit;
	}



	/// <summary>
	/// Unlike transforms, states have no rate limit; every call with an in-order timestamp appends.
	/// </summary>
	public void RecordState(Skater.Loco state, float timestamp) {
		if (this.replayData == null || this.replayData.states == null) {
			return;
		}

		if (this.replayData.states.Count > 0) {
			if (timestamp < this.replayData.states[this.replayData.states.Count-1].timestamp) {
				GeneratedPlugin.DebugLog("Replay Data recording backwards?!?");
				return;
			}
		}

		ReplayStateData rsd = new ReplayStateData(state, timestamp);
		this.replayData.states.Add(rsd);
	}

	/// <summary>
	/// Step lookup: returns the state of the last sample whose timestamp is strictly earlier than
	/// the given time. With samples at 0.5 and 2.0 and time 1.0, it returns the first and sets the
	/// cursor to 0. If no sample has passed yet, it returns the skater's current lState.
	/// </summary>
	public Skater.Loco RenderState(float timestamp) {
		if (this.replayData.states == null) {
			GeneratedPlugin.DebugLog("Replay - no states");
			return Skater.Loco.Idling;
		}

		//run out of replay
		if (this.stateRenderIndex > replayData.states.Count) {
			GeneratedPlugin.DebugLog("Replay ran out of state entries");
			return replayData.states[replayData.states.Count-1].locoState;
		}

		Skater.Loco s = this.skater.lState;

		// Because the cursor never moves back, asking for an earlier time than before still
		// returns the later state.
		for (int i=this.stateRenderIndex; i<replayData.states.Count; i++) {
			if (timestamp > replayData.states[i].timestamp) {
				//we might be on this one, but might also be on a later one
				this.stateRenderIndex = i;
				s = replayData.states[i].locoState;
			}
			else {
				break;
			}
		}

		return s;
	}



	public void RecordTrick(Skater.TrickType trick, float timestamp) {
		if (this.replayData == null || this.replayData.tricks == null) {
			return;
		}

		if (this.replayData.tricks.Count > 0) {
			if (timestamp < this.replayData.tricks[this.replayData.tricks.Count-1].timestamp) {
				GeneratedPlugin.DebugLog("Replay Data recording backwards?!?");
				return;
			}
		}

		ReplayTrickData rtd = new ReplayTrickData(trick, timestamp);
		this.replayData.tricks.Add(rtd);
	}

	/// <summary>
	/// Same step lookup as RenderState, for tricks. It falls back to the skater's trickType, or to
	/// Air when the list is missing.
	/// </summary>
	public Skater.TrickType RenderTrick(float timestamp) {
		if (this.replayData.tricks == null) {
			GeneratedPlugin.DebugLog("Replay - no tricks");
			return Skater.TrickType.Air;
		}

		//run out of replay
		if (this.trickRenderIndex > replayData.tricks.Count) {
			GeneratedPlugin.DebugLog("Replay ran out of trick entries");
			return replayData.tricks[replayData.tricks.Count-1].trickType;
		}

		Skater.TrickType t = this.skater.trickType;

		for (int i=this.trickRenderIndex; i<replayData.tricks.Count; i++) {
			if (timestamp > replayData.tricks[i].timestamp) {
				//we might be on this one, but might also be on a later one
				this.trickRenderIndex = i;
				t = replayData.tricks[i].trickType;
			}
			else {
				break;
			}
		}

		return t;
	}



	//REPLAY FILES
	public static string GetReplayFileName(string level, ActorReplayData.FileType type) {
		string fileName = level + "ReplayData";

		switch (type) {
		case ActorReplayData.FileType.Default:
			fileName += "Default"; break;
		case ActorReplayData.FileType.Replay:
			fileName += "Replay"; break;
		case ActorReplayData.FileType.Download:
			fileName += "Download"; break;
		}

		return fileName;
	}

	/// <summary>
	/// Replaces replayData with the decoded contents. Layout: name, startingSpot, isSkier, level,
	/// characterScene, score, rank, then the transform, state and trick counts, followed by the
	/// samples of each list in that order. Each string is an int32 char count followed by the
	/// chars.
	/// </summary>
	public void LoadReplayData(string level, byte[] byte_data) {

		GeneratedPlugin.DebugLog("LoadReplayData length " + byte_data.Length);

		replayData = new ActorReplayData();
		MemoryStream ms = new MemoryStream(byte_data);
		BinaryReader br = new BinaryReader(ms);

		replayData.name = ReadCountedString(br);

		replayData.startingSpot = br.ReadInt32();

		replayData.isSkier = br.ReadInt32();

		replayData.level = ReadCountedString(br);

		replayData.characterScene = ReadCountedString(br);

		replayData.score = br.ReadInt32();
		replayData.rank = br.ReadInt32();		

		int transformCount = br.ReadInt32();
		int stateCount = br.ReadInt32();
		int trickCount = br.ReadInt32();

		//each transform sample takes 37 bytes, each state or trick sample at least 5
		long remaining = ms.Length - ms.Position;
		// Rejects negative counts, or counts that cannot fit in the bytes left, before any sample
		// is read. For example, 10 transforms, 0 states and 0 tricks need at least 370 bytes.
		if (transformCount < 0 || stateCount < 0 || trickCount < 0 ||
		    (long)transformCount * 37 + (long)stateCount * 5 + (long)trickCount * 5 > remaining) {
			br.Close();
			throw new EndOfStreamException("Replay data is shorter than its sample counts");
		}

		for (int i=0; i<transformCount; i++) {
			float posx = br.ReadSingle();
			float posy = br.ReadSingle();
			float posz = br.ReadSingle();
			float rotx = br.ReadSingle();
			float roty = br.ReadSingle();
			float rotz = br.ReadSingle();
			float rotw = br.ReadSingle();
			float turnCommit = br.ReadSingle();
			// Any nonzero byte counts as fakey.
			bool fakey = br.ReadByte() > 0;
			float timestamp = br.ReadSingle();

			ReplayTransformData rtd = new ReplayTransformData(new Vector3(posx, posy, posz), new Quaternion(rotx, roty, rotz, rotw), turnCommit, fakey, timestamp);
			replayData.transforms.Add(rtd);
		}

		for (int i=0; i<stateCount; i++) {
			// The state is stored as one char and cast back to the enum, mirroring the (char) cast
			// in ConvertReplayData.
			char cState = br.ReadChar();
			float timestamp = br.ReadSingle();

			ReplayStateData rsd = new ReplayStateData((Skater.Loco)cState, timestamp);
			replayData.states.Add(rsd);
		}

		for (int i=0; i<trickCount; i++) {
			Skater.TrickType cTrick = (Skater.TrickType)br.ReadChar();
			float timestamp = br.ReadSingle();

			ReplayTrickData rtd = new ReplayTrickData(cTrick, timestamp);
			replayData.tricks.Add(rtd);
		}

		br.Close();
	}

	/// <summary>
	/// BinaryReader decodes chars as UTF-8 by default, so every char takes at least one byte. A
	/// count larger than the bytes remaining therefore cannot be satisfied.
	/// </summary>
	private static string ReadCountedString(BinaryReader br) {
		int charCount = br.ReadInt32();
		if (charCount < 0 || charCount > br.BaseStream.Length - br.BaseStream.Position) {
			throw new EndOfStreamException("Replay data is shorter than its string length");
		}
		return new string(br.ReadChars(charCount));
	}

	/// <summary>
	/// Writes replayData in the layout LoadReplayData reads. The stored name comes from
	/// LoginFacebookMe, or "Anonymous" when it has no entry, not from replayData.name. Score and
	/// skier flag come from the arguments, startingSpot from GameManager, and rank from replayData.
	/// </summary>
	public byte[] ConvertReplayData(string level, int score, int is_skier) {

		GeneratedPlugin.DebugLog("Generating replay data for " + replayData.name + " with samples " + replayData.transforms.Count);
		MemoryStream ms = new MemoryStream();
		BinaryWriter bw = new BinaryWriter(ms);

		string player_name = "Anonymous";
		if (LoginFacebookMe.myFacebookEntry != null) {
			player_name = LoginFacebookMe.myFacebookEntry.name;
		}
		// The length is in chars, matching ReadCountedString, which reads back the same number of
		// chars.
		bw.Write(player_name.Length);
		bw.Write(player_name.ToCharArray());

		bw.Write(GameManager.startingSpot);
		bw.Write(is_skier);

		bw.Write(level.Length);
		bw.Write(level.ToCharArray());

		//store what character was used as the key name
		bw.Write(GameManager.activeCharacter.scene.Length);
		bw.Write(GameManager.activeCharacter.scene.ToCharArray());
		 

		GeneratedPlugin.DebugLog("storing GameManager.activeCharacter.scene: " + GameManager.activeCharacter.scene);

		bw.Write(score);
		bw.Write(this.replayData.rank);

		bw.Write(this.replayData.transforms.Count);
		bw.Write(this.replayData.states.Count);
		bw.Write(this.replayData.tricks.Count);

		for (int i=0; i<this.replayData.transforms.Count; i++) {
			bw.Write(this.replayData.transforms[i].position.x);
			bw.Write(this.replayData.transforms[i].position.y);
			bw.Write(this.replayData.transforms[i].position.z);

			bw.Write(this.replayData.transforms[i].rotation.x);
			bw.Write(this.replayData.transforms[i].rotation.y);
			bw.Write(this.replayData.transforms[i].rotation.z);
			bw.Write(this.replayData.transforms[i].rotation.w);

			bw.Write(this.replayData.transforms[i].turnCommit);
			// fakey is written as one byte, 1 or 0, which keeps each transform record at 37 bytes:
			// nine 4-byte floats plus this byte.
			bw.Write((byte)((this.replayData.transforms[i].fakey)?1:0));
			bw.Write(this.replayData.transforms[i].timestamp);
		}

		for (int i=0; i<this.replayData.states.Count; i++) {
			bw.Write((char)this.replayData.states[i].locoState);
			bw.Write(this.replayData.states[i].timestamp);
		}

		for (int i=0; i<this.replayData.tricks.Count; i++) {
			bw.Write((char)this.replayData.tricks[i].trickType);
			bw.Write(this.replayData.tricks[i].timestamp);
		}
		
		bw.Close();

		// MemoryStream.ToArray still returns the bytes after the writer has closed the stream.
		return ms.ToArray();
	}


	public void LateUpdate() {
		if (this.replayerNameObject != null &&
		    Camera.main != null) {
		}

	}

	public void MakeReplayName() {
	}
}
