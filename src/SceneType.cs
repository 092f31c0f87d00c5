/*
 * Serializable int holders; SceneType's default of 1 equals ManagerScene's MenuMain.
 */
using System;

[Serializable]
public class SceneType
{
	public int value = 1;

	public SceneType()
	{
	}
}

[Serializable]
public class TransitionType
{
	public int value;

	public TransitionType()
	{
	}
}
