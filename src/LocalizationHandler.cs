/*
 * Keeps one scene-wide handler that changes the active locale by index and reads entries from a
 * localized string table. Start turns on the toggle for the stored index. ChangeLocale stores the
 * index and applies it once localization has finished initializing.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Tables;
using UnityEngine.Localization.Components;
using UnityEngine.UI;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

public class LocalizationHandler : MonoBehaviour
{
    public LocalizedStringTable _table;
    /// <summary>
    /// Because it is static, the index outlives this component, so Start in a reloaded scene turns
    /// on the matching toggle. The same index selects both languageToggles and
    /// AvailableLocales.Locales, so both must list languages in the same order.
    /// </summary>
    public static int selectedLocale = 1;
    [SerializeField] Toggle[] languageToggles;

    static LocalizationHandler _instance;
    public static LocalizationHandler Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        languageToggles[selectedLocale].isOn = true;
    }
    public void ChangeLocale(int localeID)
    {
        selectedLocale = localeID;
        // Uses a coroutine so that a locale change requested before initialization finishes waits
        // instead of indexing an unready list.
        StartCoroutine(SetLocale(localeID));
    }

    IEnumerator SetLocale(int localeID)
    {
        //Wait for the LocalizationSettings to be done initializing
        yield return LocalizationSettings.InitializationOperation;
        LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.Locales[localeID];
       
    }

    public string GetLocaleByID(string id)
    {
        // Blocks until the async table load is done; Result alone is null while it still runs.
        return _table.GetTableAsync().WaitForCompletion().GetEntry(id).LocalizedValue;
    }

    public static void SetStringReference(LocalizeStringEvent stringEvent, string reference)
    {
        // Reads the table through Instance, so a handler's Awake must already have run.
        stringEvent.StringReference.SetReference(LocalizationHandler.Instance._table.TableReference, reference);
    }
}
