// Stand-in for the BepInEx mod loader: the plug-in attributes and base class, its log source, its
// config files in the loader's text layout, and a chainloader that loads plug-ins after the ones
// they depend on. Not BepInEx's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version) => (this.GUID, this.Name, this.Version) = (GUID, Name, Version);
        public string GUID { get; }
        public string Name { get; }
        public string Version { get; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        public BepInDependency(string DependencyGUID) => this.DependencyGUID = DependencyGUID;
        public string DependencyGUID { get; }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            var info = GetType().GetCustomAttribute<BepInPlugin>();
            Logger = new ManualLogSource(info.Name);
            Config = new ConfigFile(Path.Combine(Bootstrap.Chainloader.ConfigPath, info.GUID + ".cfg"), info);
        }

        protected ManualLogSource Logger { get; }
        protected ConfigFile Config { get; }
    }
}

namespace BepInEx.Bootstrap
{
    public static class Chainloader
    {
        private static readonly ManualLogSource log = new("BepInEx");

        public static string ConfigPath { get; private set; } = ".";

        /// <summary>The loaded plug-ins by GUID.</summary>
        public static Dictionary<string, BaseUnityPlugin> Plugins { get; private set; } = new();

        /// <summary>Loads the plug-in classes of the assemblies, each after the plug-ins it depends
        /// on; one whose dependency is missing is refused. Settings files go to configPath.</summary>
        public static void LoadPlugins(string configPath, params Assembly[] assemblies)
        {
            ConfigPath = configPath;
            Directory.CreateDirectory(configPath);
            Plugins = new Dictionary<string, BaseUnityPlugin>();
            var pending = assemblies.SelectMany(a => a.GetTypes())
                .Where(t => t.IsSubclassOf(typeof(BaseUnityPlugin)) && t.GetCustomAttribute<BepInPlugin>() != null).ToList();
            var manager = new GameObject("BepInEx_Manager");
            // Passes repeat until one loads nothing, and every dependency counts as hard. A second
            // type with the same GUID overwrites the first in Plugins; BepInEx skips duplicate
            // GUIDs and lets soft dependencies be absent.
            for (var loaded = true; loaded;)
            {
                loaded = false;
                foreach (var type in pending.ToList())
                {
                    if (!type.GetCustomAttributes<BepInDependency>().All(d => Plugins.ContainsKey(d.DependencyGUID))) continue;
                    var info = type.GetCustomAttribute<BepInPlugin>();
                    log.LogInfo($"Loading [{info.Name} {info.Version}]");
                    pending.Remove(type);
                    Plugins[info.GUID] = (BaseUnityPlugin)manager.AddComponent(type);
                    loaded = true;
                }
            }
            foreach (var type in pending)
                log.LogError($"Could not load [{type.GetCustomAttribute<BepInPlugin>().Name}] because it has missing dependencies");
        }
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        public ManualLogSource(string sourceName) => SourceName = sourceName;
        public string SourceName { get; }

        public void LogInfo(object data) => Log("Info", data);
        public void LogDebug(object data) => Log("Debug", data);
        public void LogError(object data) => Log("Error", data);

        private void Log(string level, object data) => Console.WriteLine($"[{level,-7}:{SourceName,10}] {data}");
    }
}

namespace BepInEx.Configuration
{
    public abstract class ConfigEntryBase
    {
        internal string section, key, description;
        internal abstract object Boxed { get; }
        internal abstract object BoxedDefault { get; }
    }

    public sealed class ConfigEntry<T> : ConfigEntryBase
    {
        private readonly ConfigFile file;
        private T value;

        internal ConfigEntry(ConfigFile file, T value) => (this.file, this.value, DefaultValue) = (file, value, value);

        public T DefaultValue { get; }

        /// <summary>Setting the value saves the file.</summary>
        public T Value
        {
            get => value;
            // Saves on every set, even when the value is unchanged, and raises no SettingChanged
            // event; BepInEx ignores an equal value and saves only when SaveOnConfigSet is on.
            set
            {
                this.value = value;
                file.Save();
            }
        }

        /// <summary>
        /// Text that does not convert, or an enum setting, throws here; BepInEx converts enums and
        /// logs a warning for an unreadable value, keeping the default.
        /// </summary>
        internal void Load(string text) => value = (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
        internal override object Boxed => value;
        internal override object BoxedDefault => DefaultValue;
    }

    /// <summary>A settings file: Bind reads a saved value back, or writes the default.</summary>
    public class ConfigFile
    {
        private readonly string path;
        private readonly BepInPlugin owner;
        private readonly Dictionary<(string, string), string> saved = new();
        private readonly List<ConfigEntryBase> entries = new();

        public ConfigFile(string path, BepInPlugin owner)
        {
            (this.path, this.owner) = (path, owner);
            if (!File.Exists(path)) return;
            var section = "";
            foreach (var line in File.ReadAllLines(path).Select(l => l.Trim()))
                if (line.StartsWith("[")) section = line.Trim('[', ']');
                else if (!line.StartsWith("#") && line.Contains('='))
                    saved[(section, line.Substring(0, line.IndexOf('=')).Trim())] = line.Substring(line.IndexOf('=') + 1).Trim();
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            // Binding the same section and key twice makes a second entry, written twice; BepInEx
            // returns the entry already bound.
            var entry = new ConfigEntry<T>(this, defaultValue) { section = section, key = key, description = description };
            if (saved.TryGetValue((section, key), out var text)) entry.Load(text);
            entries.Add(entry);
            Save();
            return entry;
        }

        internal void Save()
        {
            var lines = new List<string> { $"## Settings file was created by plugin {owner.Name} v{owner.Version}", $"## Plugin GUID: {owner.GUID}" };
            foreach (var group in entries.GroupBy(e => e.section))
            {
                lines.Add("");
                lines.Add($"[{group.Key}]");
                foreach (var entry in group)
                {
                    lines.Add("");
                    lines.Add($"## {entry.description}");
                    lines.Add($"# Setting type: {entry.Boxed.GetType().Name}");
                    lines.Add($"# Default value: {Format(entry.BoxedDefault)}");
                    lines.Add($"{entry.key} = {Format(entry.Boxed)}");
                }
            }
            File.WriteAllLines(path, lines);
        }

        private static string Format(object value) => value is bool b ? (b ? "true" : "false") : Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}
