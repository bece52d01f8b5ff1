/*
 * Fixed settings read by Localizations: the editor-mode language, its code, and whether server
 * strings are used.
 */
using UnityEngine;

public class ParamsLocalizations
{
    public static readonly BaseFunctions.SystemLanguages _EDITOR_MODE_language = BaseFunctions.SystemLanguages.Russian;
    public static readonly string _EDITOR_MODE_langcode = "ru";
    public static readonly bool _USE_SERVER_STRINGS = true;

}
