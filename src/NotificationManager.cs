/*
 * Closes each notification dialog once it has been shown for more than NotificationTime seconds (2
 * by default) and then refreshes. A newly active dialog restarts the timer.
 */
using UnityEngine;


public class NotificationManager : DialogManagerBase 
{
    public static NotificationManager instance
    {
        get { return Singleton<NotificationManager>.instance; }
    }
	
	protected DialogData currentNotification = null;
	
	float currentNotificationTime = 0;
	
	public float NotificationTime = 2.0f;
	
	void Update()
	{
		if(activeDialog != null)
		{
			if(currentNotification == activeDialog)
			{
				currentNotificationTime += Time.deltaTime;
				
				if(currentNotificationTime > NotificationTime)
				{
					CloseDialog(true);
					
					Refresh();
				}
			}
			else
			{
				currentNotification = activeDialog;
				currentNotificationTime = 0;
			}	
		}
	}
}
