/*
 * Checks that HAMArabicText puts shaped, reordered Arabic into the UILabel on its object, first
 * after a frame step and then through ConvertText with Hindu digits off.
 */
using UnityEngine;
using Xunit;

/// <summary>HAMArabicText shapes its text for display through the Arabic fixer.</summary>
public class ArabicTextTests
{
	[Fact]
	public void TheLabelShowsShapedArabicInVisualOrderWithHinduDigits()
	{
		Run.ToMenu();
		GameObject go = new GameObject("Text");
		UILabel label = go.AddComponent<UILabel>();
		HAMArabicText arabic = go.AddComponent<HAMArabicText>();
		arabic.text = "السلام 12";
		Engine.Step();
		Assert.Equal("١٢ \uFEE1\uFEFC\uFEB4\uFEDF\uFE8D", label.text);

		arabic.hinduNumbers = false;
		arabic.text = "لا Unity";
		arabic.ConvertText();
		Assert.Equal("Unity \uFEFB", label.text);
	}
}
