/*
 * One entry of an InfoList: a local file or folder (LocalFileInfo) or an online video
 * (YouTubeStreamInfo). The lists and the screens read the title, the path and the thumbnail
 * through it.
 */
using UnityEngine;

public interface IVideoInfo
{
    /// <summary>
    /// May be null while the thumbnail has not arrived yet; callers poll it.
    /// </summary>
    Texture2D GetThumbnail();

    void SetThumbnail(Texture2D aTexture2D);

    string GetTitle();

    string GetFilePath();
}
