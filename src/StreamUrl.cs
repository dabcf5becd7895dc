/*
 * Holds a video URL, an audio URL and a container extension; newMpdInstance builds an MPD entry
 * with an empty audio URL, throwing on empty URL or other extension.
 */
using System;
public class StreamUrl
{
	public String videoUrl;
	public String audioUrl;
	public String extension;

	public StreamUrl(String videoUrl, String audioUrl, String extension) {
		this.videoUrl = videoUrl;
		this.audioUrl = audioUrl;
		this.extension = extension;
	}


	public static StreamUrl newMpdInstance(String videoUrl, String extension) {
		if(videoUrl==null || videoUrl.Length==0 || !extension.Equals("mpd")){
			throw new NullReferenceException();
		}
		return new StreamUrl(videoUrl, string.Empty, extension);
	}
}
