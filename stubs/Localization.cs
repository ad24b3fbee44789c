// Stand-in for Unity's Localization package (com.unity.localization), not Unity's code: written for this
// project from what src/ calls. Locales and string tables are registered by the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.Localization.Components;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;

namespace UnityEngine.Localization
{
    public class Locale : ScriptableObject
    {
        public string code;

        public static Locale CreateLocale(string code) { return new Locale { code = code, name = code }; }
    }

    /// <summary>An operation handle: done at once, and yieldable in a coroutine.</summary>
    public class AsyncOperationHandle<T> : IEnumerator
    {
        public T Result { get; internal set; }
        public object Current { get { return null; } }
        public bool MoveNext() { return false; }
        public void Reset() { }
    }

    [Serializable]
    public class LocalizedStringTable
    {
        public string TableReference;

        public LocalizedStringTable(string tableReference) { TableReference = tableReference; }

        public AsyncOperationHandle<StringTable> GetTableAsync()
        {
            return new AsyncOperationHandle<StringTable> { Result = new StringTable(TableReference, LocalizationSettings.SelectedLocale) };
        }
    }

    [Serializable]
    public class LocalizedString
    {
        public string TableReference;
        public string TableEntryReference;
        internal LocalizeStringEvent owner;

        public void SetReference(string table, string entry)
        {
            TableReference = table;
            TableEntryReference = entry;
            owner?.RefreshString();
        }

        internal string GetLocalizedString()
        {
            return new StringTable(TableReference, LocalizationSettings.SelectedLocale).GetEntry(TableEntryReference)?.LocalizedValue;
        }
    }
}

namespace UnityEngine.Localization.Tables
{
    public class StringTableEntry
    {
        public string LocalizedValue { get; internal set; }
    }

    public class StringTable
    {
        readonly string table;
        readonly Locale locale;

        internal StringTable(string table, Locale locale)
        {
            this.table = table;
            this.locale = locale;
        }

        public StringTableEntry GetEntry(string key)
        {
            return locale != null && LocalizationSettings.entries.TryGetValue((table, locale.code, key), out string text) ? new StringTableEntry { LocalizedValue = text } : null;
        }
    }
}

namespace UnityEngine.Localization.Settings
{
    public class AvailableLocales
    {
        public List<Locale> Locales { get; } = new List<Locale>();
    }

    public static class LocalizationSettings
    {
        internal static readonly Dictionary<(string table, string locale, string key), string> entries = new Dictionary<(string, string, string), string>();
        static Locale selected;

        public static AvailableLocales AvailableLocales { get; private set; } = new AvailableLocales();
        public static AsyncOperationHandle<object> InitializationOperation { get { return new AsyncOperationHandle<object>(); } }

        /// <summary>The first locale until set; setting it refreshes every LocalizeStringEvent.</summary>
        public static Locale SelectedLocale
        {
            get { return selected ?? AvailableLocales.Locales.FirstOrDefault(); }
            set
            {
                selected = value;
                foreach (LocalizeStringEvent stringEvent in Engine.Live().OfType<LocalizeStringEvent>())
                {
                    stringEvent.RefreshString();
                }
            }
        }

        /// <summary>What the localization tables of the project would hold: a locale and its texts.</summary>
        public static void AddLocale(Locale locale, string table, params (string key, string text)[] texts)
        {
            AvailableLocales.Locales.Add(locale);
            foreach ((string key, string text) in texts)
            {
                entries[(table, locale.code, key)] = text;
            }
        }

        internal static void Reset()
        {
            AvailableLocales = new AvailableLocales();
            entries.Clear();
            selected = null;
        }
    }
}

namespace UnityEngine.Localization.Components
{
    public class LocalizeStringEvent : MonoBehaviour
    {
        LocalizedString stringReference = new LocalizedString();

        public LocalizedString StringReference
        {
            get { stringReference.owner = this; return stringReference; }
            set { stringReference = value; }
        }

        public UnityEvent<string> OnUpdateString = new UnityEvent<string>();

        void OnEnable() { RefreshString(); }

        public void RefreshString()
        {
            if (StringReference.TableReference != null)
            {
                OnUpdateString.Invoke(StringReference.GetLocalizedString());
            }
        }
    }
}
