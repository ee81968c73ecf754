/*
 * Declares three media player contracts: per-frame update and render calls, texture output with
 * frame count and timestamp, and SRT subtitle loading with current-subtitle lookup.
 */
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
	public interface IMediaPlayer
	{
		void OnEnable();
		void Update();
		void Render();
	}

	public interface IMediaProducer
	{
		int GetTextureCount();
		Texture GetTexture(int index = 0);
		int GetTextureFrameCount();
		long GetTextureTimeStamp();
		bool RequiresVerticalFlip();
	}

	public interface IMediaSubtitles
	{
		bool LoadSubtitlesSRT(string data);
		int GetSubtitleIndex();
		string GetSubtitleText();
	}
}
