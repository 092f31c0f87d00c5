/*
 * Extends LocalizedText with a second key field for the school edition and overrides
 * GetLocalizedKey, delegating to the base implementation.
 */
using SmartLocalization.Editor;

using UnityEngine;

public class LocalizedTextEditionSchool : LocalizedText
{
    /// <summary>
    /// The localized key.
    /// </summary>
    public string m_LocalizedKeySchoolEdition = "INSERT_KEY_HERE";

    #region Base Overrides

    protected override string GetLocalizedKey()
    {
        return base.GetLocalizedKey();
    }

    #endregion
}
