// Stands in for UnityEngine.Behaviour: the enabled flag, and the Awake/OnEnable/OnDisable bookkeeping of the stand-in's player loop.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool _enabled = true, awoken, live, pending;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value)
					return;
				_enabled = value;
				Refresh();
			}
		}

		// Brings the messages up to date with enabled and activeInHierarchy: Awake once, then OnEnable/OnDisable.
		internal void Refresh()
		{
			if (pending || dead)
				return;
			MonoBehaviour mb = this as MonoBehaviour;
			if (!awoken && gameObject.activeInHierarchy)
			{
				awoken = true;
				if (mb != null)
					MonoBehaviour.Message(mb, "Awake");
			}
			bool act = gameObject.activeInHierarchy, want = act && _enabled && !dead;
			if (want == live)
				return;
			live = want;
			if (mb == null)
				return;
			if (!act)
				mb.StopAllCoroutines();
			MonoBehaviour.Message(mb, want ? "OnEnable" : "OnDisable");
		}

		internal override void Kill(bool messages)
		{
			MonoBehaviour mb = this as MonoBehaviour;
			if (mb != null)
			{
				mb.StopAllCoroutines();
				if (messages && live)
					MonoBehaviour.Message(mb, "OnDisable");
				if (messages && awoken)
					MonoBehaviour.Message(mb, "OnDestroy");
				PlayerLoop.behaviours.Remove(mb);
			}
			live = false;
			base.Kill(messages);
		}
	}
}
