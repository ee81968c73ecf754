/*
 * Declares enums for stereo and alpha packing layouts and video orientation, plus error codes with
 * explicit values 0, 100 and 200.
 */
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
	public enum StereoPacking
	{
		None,
		TopBottom,
		LeftRight,
		CustomUV
	}

	public enum AlphaPacking
	{
		None,
		TopBottom,
		LeftRight,
	}

	public enum ErrorCode
	{
		None = 0,
		LoadFailed = 100,
		DecodeFailed = 200
	}

	public enum Orientation
	{
		Landscape,
		LandscapeFlipped,
		Portrait,
		PortraitFlipped
	}
}
