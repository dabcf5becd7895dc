/*
 * What the photo viewer (ElrevanPhotoControl) offers to its buttons, which reach it through
 * ElrevanPhotoControlEvent.photocontrolcallback.
 */
public interface IElrevanPhotoControl
{
    void StartPhoto(int IndexOfThisPage);

    void ClickPhotoShowR();

    void ClickPhotoShowL();

    void ClickRotation();

    void ClickButtBack();

    void ClickSlideShow();

    void ClickSlideShowPlayPause();

    void ClickViewMode(int mode);

    void Click2d3dMode(int mode);

    void keepMenu();

    void ChangeCinemaMode();
}
