/*
 * Told by SourceList, registered with SourceList.addListener, that a media source has been chosen.
 */
public interface SourceListListener
{
    void updateInfo();
}
