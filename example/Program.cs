using System;
using UnityEngine;

// The start: plays the part of Unity loading the title scene (scenes are not written here).
static class Program
{
	static int Main(string[] args)
	{
		Engine.Frames(1);
		return 0;
	}
}
