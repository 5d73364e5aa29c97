using UnityEngine;
using UnityEngine.Serialization;
using System.Collections;

// Custom objects may use this as an example
public class InboxElement
{
	//simple constructor function
	public InboxElement()
	{
	}

	internal byte[] messageData;

	// Initialize from a hashtable
	public virtual void Initialize(Hashtable messageHash)
	{ }

	// When the player clicks on the message, it performs an action.
	//example uses :
	// show a popup message for the specific custom Inbox message object
	// tell the game what the player can do next
	public virtual void ClickCallback(int message_index)
	{
		// The base class only logs the click. Subclasses override this to act on it.
		GeneratedPlugin.DebugLog("You dun clicked me!");
	}

	// optional. Information to display
	public virtual string GetBodyText()
	{
		// Empty by default, so a subclass only needs to override this if it has body text.
		return string.Empty;
	}
}
