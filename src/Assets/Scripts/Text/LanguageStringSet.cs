/*
 * Pairs a text with the SystemLanguage it is written in.
 */
using UnityEngine;

public struct LanguageStringSet
{
    public string Content;
    public SystemLanguage language;
}
