/*
 * What the video select screen (ElrevanVideoControl) offers to its buttons (ElrevanVideoButton)
 * and to the local file search (LocalFileSearch), which hold it in static fields.
 */
using UnityEngine;

public interface IElrevanVideoControl
{
    void ClickBackToFolder();

    void StartVideoProcess(int IndexOfThisPage);

    void PageButton(int i);

    void GazeFocus(int i, bool b, GameObject obj);

    void Click2d3dSetting(int i);

    void ClickToggle(bool b);

    void ClickExit();

    void ClickBack();

    void ClickSourceSelect(int index);

    void ChangeYouTubeCategory(int index);

    void CountryCodeCanvasEnter();

    void CountryCodeCanvasExit();

    void AccessCanvasKeyboard(bool enable);

    void YouTubeKeywordSearch();

    /// <summary>
    /// Told by LocalFileSearch once the device's files have been listed.
    /// </summary>
    void LocalFileSearchDone();
}
