/*
 * Which way the country code page (CountryCodeCanvas.PageMove) turns.
 */
public enum PageDirection
{
    NEXT,
    PREV
}
