/*
 * What the country code page (CountryCodeCanvas) offers to its buttons, which reach it through
 * ElrevanVideoButton.iCountryCodeControl.
 */
using UnityEngine;

public interface ICountryCodeControl
{
    /// <summary>
    /// obj is the button that was clicked; the text of its child "Text" is the code chosen.
    /// </summary>
    void CodeSelect(GameObject obj);

    void PageMove(PageDirection page);
}
