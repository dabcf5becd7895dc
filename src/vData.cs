/*
 * The element type of ElrevanYoutubeSearch.videos, a public list that nothing fills or reads.
 */
public class vData
{
}
