// Stand-in for the LeanTween asset-store library (Dented Pixel): the ease types the game's scripts use.

public enum LeanTweenType
{
	/// <summary>
	/// Only five ease types, where LeanTween has many more.
	/// </summary>
	linear,
	easeOutQuad,
	easeInSine,
	easeOutSine,
	easeInCirc
}
