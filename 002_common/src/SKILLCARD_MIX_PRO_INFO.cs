using System;using System.IO;using GodLib;

/// <summary>
/// 스킬카드 Mix 확률 정보..
/// </summary>
public class SKILLCARD_MIX_PRO_INFO
{
    /// <summary>
    /// On a new record, both ints are 0 and toolTipStringIndex is null.
    /// </summary>
    public int sumMixPoint;
    public int skill_grade_ProbID;

	public string toolTipStringIndex;		// 등급에 대한 종류 설명 TooltipStringTemplateEntity의 index 값
}
