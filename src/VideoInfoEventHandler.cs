/*
 * Sits on the GameObject "EventHandler" and holds the system language to pretend when
 * ElrevanDefines.CountryCodeDefine.LanguageTest is on: CountryCodeHandler then derives the country
 * code from this language instead of Application.systemLanguage. Set in the inspector.
 */
using UnityEngine;

public class VideoInfoEventHandler : MonoBehaviour
{
    public SystemLanguage language = SystemLanguage.Unknown;
}
