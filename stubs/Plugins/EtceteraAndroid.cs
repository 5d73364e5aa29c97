// Stands in for the Prime31 Etcetera Android plugin's review prompts: shows nothing, records and prints each prompt.
using System;
using System.Collections.Generic;

public static class EtceteraAndroid
{
	/// <summary>Each prompt asked for, as "title: message".</summary>
	public static List<string> reviewPrompts = new List<string>();

	public static void askForReview(int launchesUntilPrompt, int hoursUntilFirstPrompt, int hoursBetweenPrompts, string title, string message, bool isAmazonAppStore)
	{
		reviewPrompts.Add(title + ": " + message);
		Console.Out.WriteLine("EtceteraAndroid: askForReview launchesUntilPrompt " + launchesUntilPrompt + ", hoursUntilFirstPrompt " + hoursUntilFirstPrompt + ", hoursBetweenPrompts " + hoursBetweenPrompts + ", \"" + title + "\", \"" + message + "\", isAmazonAppStore " + isAmazonAppStore);
	}

	public static void askForReviewNow(string title, string message, bool isAmazonAppStore)
	{
		reviewPrompts.Add(title + ": " + message);
		Console.Out.WriteLine("EtceteraAndroid: askForReviewNow \"" + title + "\", \"" + message + "\", isAmazonAppStore " + isAmazonAppStore);
	}
}
