// Stands in for the analytics service the game reports to: keeps and prints every hit it is sent, no network.
using System;
using System.Collections.Generic;

public static class AnalyticsService
{
	/// <summary>Every hit received, oldest first: kind ("screen", "event"), name, value.</summary>
	public static List<string[]> hits = new List<string[]>();

	public static void Send(string kind, string name, string value)
	{
		lock (hits)
			hits.Add(new string[] { kind, name, value });
		Console.Out.WriteLine("AnalyticsService: " + kind + " " + name + (value == null ? "" : " = " + value));
	}
}
