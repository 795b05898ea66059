using UnityEngine;
using System.Collections.Generic;
using System;

namespace App.Data {

  /// <summary>
  /// Work with Localization
  /// </summary>
  public class LocalizationManager {

    /// <summary>
    /// Name of the storage asset
    /// </summary>
    public const String StorageAssetName = "LLStorage";

    /// <summary>
    /// Name of the storage resource loaded at runtime
    /// </summary>
    public const String RuntimeStorageAssetName = "LLRuntimeStorage";

    /// <summary>
    /// Storage with all languages
    /// </summary>
    static DataNode _storage = null;

    /// <summary>
    /// Storage of current language
    /// </summary>
    static DataNode _current = null;

    /// <summary>
    /// Base language
    /// </summary>
    static String _baseLanguage;

    /// <summary>
    /// Default language
    /// </summary>
    static String _defaultLanguage;

    /// <summary>
    /// Array of all languages
    /// </summary>
    static List<String> _languages;

    /// <summary>
    /// Cache of longest text (longest text load)
    /// </summary>
    static Dictionary<String, String> _longestTexts;

    /// <summary>
    /// Current language
    /// </summary>
    static String _currentLanguage;

    /// <summary>
    /// Load storage and init languages
    /// </summary>
    static void Init() {
      // Loads the runtime resource by RuntimeStorageAssetName; a missing asset gives null bytes,
      // Deserialize returns null, and the reads below then run against a null storage.
      TextAsset asset = (TextAsset)Resources.Load(RuntimeStorageAssetName);
      _storage          = DataNode.Deserialize(asset == null ? null : asset.bytes);
      _baseLanguage     = NodeExtensions.GetString(_storage, "baseLang");
      // A stored default language is optional; without one, the base language is the fallback used
      // by ApplyLanguage.
      _defaultLanguage  = NodeExtensions.GetString(_storage, "defaultLang") ?? _baseLanguage;
      // Every top-level node key of the storage counts as a language, so the language list and the
      // per-language nodes always match.
      _languages        = new List<String>(_storage.NodeFields.Keys);
      // The cache is reset on every Init, so texts cached for "Unknown" are dropped on reload.
      _longestTexts     = new Dictionary<String, String>();
    }

    /// <summary>
    /// Is supported language
    /// </summary>
    /// <param name="name">Language name</param>
    public static bool IsAllowed(String name) {
      if (_storage == null) Init();
      // An unknown language name yields a null node, and reading "Allowed" from it then gives the
      // extension's result for a missing node.
      return NodeExtensions.GetBool(NodeExtensions.GetNode(_storage, name), "Allowed");
    }

    /// <summary>
    /// Init language by unity language
    /// </summary>
    /// <param name="language">Application.systemLanguage</param>
    public static void SetLanguage(SystemLanguage language) {
      // The enum name, for example "English", is used directly as the language key in storage.
      ApplyLanguage(language.ToString());
    }

    /// <summary>
    /// Load language by name
    /// </summary>
    /// <param name="name">Language name</param>
    public static void ApplyLanguage(String name) {
      if (_storage == null) Init();
      // The requested name is recorded even when storage has no such language, so
      // GetCurrentLanguage can differ from the language actually shown.
      SetCurrentLanguage(name);
      // A missing language falls back to the default language's node; if that is missing as well,
      // _current stays null.
      _current = NodeExtensions.GetNode(_storage, name) ?? NodeExtensions.GetNode(_storage, _defaultLanguage);
    }

    /// <summary>
    /// Current language
    /// </summary>
    public static String GetCurrentLanguage() {
      return _currentLanguage;
    }

    static void SetCurrentLanguage(String value) {
      _currentLanguage = value;
    }

    /// <summary>
    /// All available languages
    /// </summary>
    public static List<String> GetLanguageCodes() {
      // Returns the live list, so callers that change it change the manager's state; it stays null
      // until a call that runs Init.
      return _languages;
    }

    /// <summary>
    /// Have text with the name
    /// </summary>
    /// <param name="name">The name</param>
    public static bool HasKey(String name) {
      if (_storage == null) Init();
      // An empty string counts as missing, the same rule Translate uses.
      return !String.IsNullOrEmpty(NodeExtensions.GetString(_current, name));
    }

    /// <summary>
    /// Text with the name
    /// </summary>
    /// <param name="name">Name.</param>
    public static String Translate(String name) {
      if (_storage == null) Init();
      // For "Unknown", the longest text across all languages is returned instead, which can be
      // used to size text for the worst case.
      if (GetCurrentLanguage() == "Unknown") return GetLongestText(name);
      var text = NodeExtensions.GetString(_current, name);
      // A missing or empty text is shown as the key in brackets, for example "[menu.play]", so
      // gaps stay visible.
      return !String.IsNullOrEmpty(text) ? text : "[" + name + "]";
    }

    /// <summary>
    /// The longest text in all languages
    /// </summary>
    /// <param name="name">Name of text</param>
    static String GetLongestText(String name) {
      // Results are cached per key, so each key scans all languages only once between Inits.
      if (!_longestTexts.ContainsKey(name)) {
        var longestText = "";
        // Every top-level node is scanned, including ones whose Allowed flag is false.
        foreach (var languageNode in _storage.NodeFields.Values) {
          var text = NodeExtensions.GetString(languageNode, name);
          // The strict comparison keeps the first text found when two have equal length.
          if (!String.IsNullOrEmpty(text) && text.Length > longestText.Length) {
            longestText = text;
          }
        }
        // A key with no text in any language is cached as its bracketed form.
        _longestTexts[name] = !String.IsNullOrEmpty(longestText) ? longestText : "[" + name + "]";
      }
      return _longestTexts[name];
    }

    /// <summary>
    /// Get text on language
    /// </summary>
    /// <param name="language">The language name</param>
    /// <param name="name">The name of text</param>
    public static String TranslateIn(String language, String name) {
      if (_storage == null) Init();
      // Unlike Translate, an empty string is returned as it is; only null falls back to the
      // bracketed key.
      return NodeExtensions.GetString(NodeExtensions.GetNode(_storage, language), name) ?? "[" + name + "]";
    }

    /// <summary>
    /// Text with an expression
    /// </summary>
    /// <param name="expression">Expression</param>
    public static String TranslateBase(String expression) {
      if (_storage == null) Init();
      // The lookup uses the base language, not the current or the default one.
      return NodeExtensions.GetString(NodeExtensions.GetNode(_storage, _baseLanguage), expression) ?? "[" + expression + "]";
    }

    /// <summary>
    /// Get system language not Application.systemLanguage
    /// </summary>
    public static SystemLanguage DetectSystemLanguage()
    {
      var localeClass = new AndroidJavaClass("java/util/Locale");
      // Asks the Java Locale for the default locale, so this is only usable where the Android Java
      // bridge exists.
      AndroidJavaObject defaultLocale = localeClass.CallStatic<AndroidJavaObject>("getDefault");
      var usLocale = localeClass.GetStatic<AndroidJavaObject>("US");
      // The language name is given in the US locale, so it is English text such as "French",
      // matching the names of SystemLanguage.
      var displayLanguage = defaultLocale.Call<String>("getDisplayLanguage", usLocale);

      SystemLanguage language;
      try {
        // Names with no matching enum member, for example ones with spaces, throw here and fall
        // back to Unity's own detection.
        language = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), displayLanguage);
      } catch (Exception) {
        language = Application.systemLanguage;
      }
      return language;
    }
  }
}
