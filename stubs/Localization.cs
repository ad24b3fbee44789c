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

    /// <summary>An operation handle, yieldable in a coroutine. A table's first load is done a frame after it is
    /// asked for, or at once on WaitForCompletion; until then Result is null.</summary>
    public class AsyncOperationHandle<T> : IEnumerator
    {
        internal T result;
        internal string load;

        bool IsDone { get { return load == null || Engine.frameCount >= LocalizationSettings.readyFrame[load]; } }
        public T Result { get { return IsDone ? result : default; } }

        public T WaitForCompletion()
        {
            if (!IsDone)
            {
                LocalizationSettings.readyFrame[load] = Engine.frameCount;
            }
            return result;
        }

        public object Current { get { return null; } }
        public bool MoveNext() { return !IsDone; }
        public void Reset() { }
    }

    [Serializable]
    public class LocalizedStringTable
    {
        public string TableReference;

        public LocalizedStringTable(string tableReference) { TableReference = tableReference; }

        public AsyncOperationHandle<StringTable> GetTableAsync()
        {
            Locale locale = LocalizationSettings.SelectedLocale;
            string load = TableReference + "/" + locale?.code;
            if (!LocalizationSettings.readyFrame.ContainsKey(load))
            {
                LocalizationSettings.readyFrame[load] = Engine.frameCount + 1;
            }
            return new AsyncOperationHandle<StringTable> { result = new StringTable(TableReference, locale), load = load };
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
            // An entry missing from the table gives null here, so OnUpdateString receives null;
            // Unity by default returns a "No translation found" message in its place.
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
        /// <summary>The frame from which each table ("table/locale") asked for is loaded.</summary>
        internal static readonly Dictionary<string, int> readyFrame = new Dictionary<string, int>();
        static Locale selected;

        public static AvailableLocales AvailableLocales { get; private set; } = new AvailableLocales();
        /// <summary>
        /// The handle built here has no table to load, so it reports done at once; in Unity,
        /// localization initialization can still be running for some frames after startup.
        /// </summary>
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
            readyFrame.Clear();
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
