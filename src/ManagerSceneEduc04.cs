using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Scene flow of Educ04: adds the game's scene types after ManagerScene.E_SCENE_TYPE and keeps the
/// choices made in the menus (tables selected, operation to learn, training) across scene loads.
/// </summary>
public class ManagerSceneEduc04 : ManagerScene
{
	/// <summary>
	/// The names are the scene names (plus the scene id when it is used); the values follow
	/// E_SCENE_TYPE, so a name's index in the array of names is its scene type.
	/// </summary>
	public enum E_SCENE_TYPE_EDUC04
	{
		Intro = ManagerScene.E_SCENE_TYPE._NB_SCENE_TYPE_,	// 6
		Discover,		// id: the number to discover
		Play,			// id: the table
		Defi,
		Learn1x,		// 10, the lesson scenes of table 1 to 10, id: the other number
		Learn2x,
		Learn3x,
		Learn4x,
		Learn5x,
		Learn6x,
		Learn7x,
		Learn8x,
		Learn9x,
		Learn10x,		// 19
		Inversion,		// 20
		Reward,			// id: the table
		_NB_SCENE_TYPE_EDUC04_
	}

	public List<int> ListTableSelection { get; private set; }

	public OperationDesc m_CurOperationDescToLearn { get; set; }

	public bool m_PlayTraining { get; set; }

	public ManagerSceneEduc04()
	{
		ListTableSelection = new List<int>();
	}

	public override string[] ConstructArraySceneTypeName()
	{
		string[] array = base.ConstructArraySceneTypeName();
		array = Service.Enum_AddArrayEnumValue(array, Enum.GetNames(typeof(ManagerSceneEduc04.E_SCENE_TYPE_EDUC04)));
		return array;
	}

	/// <summary>
	/// One lesson serves l x r and r x l: it is the scene of the lower number's table with the
	/// higher number as id (7 x 3 plays "Learn3x7" after the inversion cutscene).
	/// </summary>
	public void LaunchLoadingFromCurOperationLearn()
	{
		if (m_CurOperationDescToLearn != null)
		{
			int lowest = Math.Min(m_CurOperationDescToLearn.valueChiffreLeft, m_CurOperationDescToLearn.valueChiffreRight);
			int highest = Math.Max(m_CurOperationDescToLearn.valueChiffreLeft, m_CurOperationDescToLearn.valueChiffreRight);
			LaunchLoading(highest, ManagerScene.SCENE_TAG_MENU_LEARN_10_1X + lowest - 1, false, true);
		}
	}
}
