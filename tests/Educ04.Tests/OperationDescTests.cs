/*
 * Checks OperationDesc.OperationDescInfos on fixtures built by At. A good answer moves one step up
 * a ladder of (level, sub-level) steps, from (1, 0) to (5, 1). A wrong answer moves one step down
 * and sets toRevise. The progression ratio and the weight are read off the step reached.
 */
using Xunit;

/// <summary>The progress of one operation (OperationDesc.OperationDescInfos): levels 1 to 5, two sub-levels each.</summary>
public class OperationDescTests
{
	static OperationDesc.OperationDescInfos At(int level, int subLevel)
	{
		// The object initializer overwrites the level fields after the constructor, so any (level,
		// subLevel) pair can be set up directly.
		return new OperationDesc.OperationDescInfos(3, 4) { curLevel = level, curSubLevel = subLevel };
	}

	[Fact]
	public void GoodAnswersClimbOneSubLevelAtATimeUpToTheLevelFiveCeiling()
	{
		var infos = At(1, 0);
		infos.AddAnswer(true, true);
		Assert.Equal((1, 1), (infos.curLevel, infos.curSubLevel));
		infos.AddAnswer(true, true);
		// Sub-level 1 is the last of a level, so the next good answer carries to (level + 1, 0).
		Assert.Equal((2, 0), (infos.curLevel, infos.curSubLevel));

		var top = At(5, 0);
		top.AddAnswer(true, true);
		top.AddAnswer(true, true);
		Assert.Equal((5, 1), (top.curLevel, top.curSubLevel));
		// 9 is the step of (5, 1), counted as (level - 1) * 2 + subLevel.
		Assert.Equal(9, top.maxLevelTotal);
		Assert.False(top.toRevise);
	}

	[Fact]
	public void WrongAnswersDropOneSubLevelToTheFloorAndMarkForRevision()
	{
		var infos = At(2, 0);
		infos.AddAnswer(false, true);
		Assert.Equal((1, 1), (infos.curLevel, infos.curSubLevel));
		Assert.True(infos.toRevise);
		infos.AddAnswer(false, true);
		infos.AddAnswer(false, true);
		// (1, 0) is the floor: two wrong answers from (1, 1) stop there.
		Assert.Equal((1, 0), (infos.curLevel, infos.curSubLevel));

		var training = At(3, 1);
		// With false as the second argument the step stays put, but the wrong answer still sets
		// toRevise.
		training.AddAnswer(false, false);
		Assert.Equal((3, 1), (training.curLevel, training.curSubLevel));
		Assert.True(training.toRevise);
	}

	[Fact]
	public void LevelCountersRestartOnALevelChangeButTotalsAreKept()
	{
		var infos = At(1, 1);
		infos.AddAnswer(true, false);
		Assert.Equal(1, infos.GetNbGoodAnswerLevel());
		// This answer carries (1, 1) to (2, 0), which resets the per-level count; the answer
		// above, with false, counted without moving.
		infos.AddAnswer(true, true);

		Assert.Equal(0, infos.GetNbGoodAnswerLevel());
		Assert.Equal(0f, infos.GetGoodAnswerLevelRatio());
		Assert.Equal(2, infos.GetNbGoodAnswer());
		Assert.Equal(1f, infos.GetGoodAnswerRatio());
	}

	[Fact]
	public void RatioAndWeightFollowTheStepsClimbed()
	{
		Assert.Equal(0f, At(1, 0).ComputeCurProgressionRatio());
		// (3, 1) is step (3 - 1) * 2 + 1 = 5 of 9.
		Assert.Equal(5f / 9f, At(3, 1).ComputeCurProgressionRatio(), 5);
		Assert.Equal(1f, At(5, 1).ComputeCurProgressionRatio());
		Assert.Equal(100f, At(1, 0).GetWeight());
		Assert.Equal(1f, At(5, 1).GetWeight());
	}
}
