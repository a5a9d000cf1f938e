/*
 * Interface exposing a settable cancel flag and pause flag for an action controller.
 */
using UnityEngine;

public interface IPausableActionController
{
	bool Cancel
	{
		get;
		set;
	}
	bool Paused
	{
		get;
		set;
	}
}
